/*
 * Runs the crate-opening screen: Initialize counts one more crate, spawns it with a weighted
 * random prize and fits the crate camera to the screen. Taps step the crate through states 0, 1
 * and 2, and the third tap opens it, subtracts one crate, grants the prize and tweens it away. The
 * tween's callback shows the prize text. It then either arms Update to spawn the next crate after
 * a delay or shows the Play button that ends the scene. The static counter and flags are shared
 * with other code.
 */
using System;
using UnityEngine;

/*******************************************************************************
Name: CrateSelector.cs
Desc: Crated Screen Class, handles code for all interaction with crated screen
*******************************************************************************/
public class CrateSelector : PolarBowlerMenuScreen
{
    // Variables --------------------------------------------------------------
    #region Variables
	protected const float CRATE_FINAL_POSITION 		= 	2.613549f;
    private const string CraterCamera = "CraterCamera";
    private const string CLOSE_BTN_TXT = "CloseButtonText";
    /// <summary>
    /// Once _currentCrateState reaches this value, CrateTapped ignores taps until CreateCrates
    /// resets the state to 0.
    /// </summary>
    protected const int _maxCrateState = 3;
    #endregion
    
    // Outlets (Interface Builder) --------------------------------------------
    #region Outlets
    public BELVONIAText closeButtonLabel;
    public BELVONIAText freeCrateLabel;
    
    public FPLUITap CrateTap;
    public BELVONIAAnimatedSprite Crate;
    public BELVONIAText CrateText;
    
    public FPLUIAnimatedButton PlayButton;
    public GameObject endAnimationPoint;
    
    public FPLUIAnimatedButton promoCrateButton;
    public Renderer textPanelContainer;
    /// <summary>
    /// Set when a prize animation finishes with crates still left; Update consumes it once, hiding
    /// the promo button and clearing the flag.
    /// </summary>
    public static bool _updateCrateAmount;

    /// <summary>
    /// Crates Management
    /// </summary>
    public static int numberOfCrates;
    public GameObject cratePrefab;
    public BELVONIAAnimatedSprite numberOfCratesAnimation;
   
    #endregion
    
    // Private ----------------------------------------------------------------
    #region Private
    protected int _currentCrateState;
    /// <summary>
    /// Cumulative upper bounds in percent, one per prize, built by
    /// DetermineProbabilityRangeOfPrizes and read by GetRandomPrize.
    /// </summary>
    protected float[] _rangeOfProbability;
    protected int _randomPrizeIndex;

    protected float _startTime;
    protected float _waitTimeToAllowedTap = 1.4f;
    protected float _waitTimeForNextCrate = 2.0f;
    protected bool _activateTapAction = false;

    protected GameObject _cameraParent;
    protected Camera _craterCamera;

    protected Crate currentCrate;
   
    protected float _timeForNextCrate = 0.0f;

    /// <summary>
    /// Static gate for the next spawn: OnCompleteAnimation clears it while crates remain and Update
    /// sets it again when it spawns, so each finished crate yields one spawn.
    /// </summary>
    public static bool _isWaitForTap = true;
    protected bool _currentCrateDestroyed = false; 
    public BELVONIAText numberOfCrateText;
    #endregion

    // Methods ----------------------------------------------------------------
    #region Methods

    public override void Initialize()
    {
        promoCrateButton.OnClick += OnPromoCrateButtonPressed;
        promoCrateButton.gameObject.SetActiveRecursively(false);

        BrandBoostManager.Singleton.CheckForCampaign();
        _startTime = Time.time;

        base.Initialize();

        PlayButton.gameObject.SetActiveRecursively(false);
        PlayButton.OnClick += PlayButtonPressed;
        CrateTap.OnTap += CrateTapped;

		// The crate about to be shown is added to the static total, which may already hold crates
		// counted elsewhere; CrateTapped subtracts one per opened crate.
		numberOfCrates += 1; 
		CreateCrates ();
        AdjustCameraViewPort();
    }
  
    /// <summary>
    /// Polls the brand boost campaign every physics step; when none is available it puts the screen
    /// sprite back to idle and restores the close label, undoing the close state CrateTapped may
    /// have set.
    /// </summary>
    private void FixedUpdate()
    {
        BrandBoostManager.Singleton.CheckForCampaign();
        if (!BrandBoostManager.campaingAvailable)
        {
            this.GetComponent<BELVONIAAnimatedSprite>().GotoAndStop("idle");
            closeButtonLabel.Text = BELVONIALocalizer.LocalizeText(CLOSE_BTN_TXT);
        }
    }
    public override void Update()
    {
        // Unlocks tapping once _waitTimeToAllowedTap seconds (1.4 by default) have passed since
        // Initialize; nothing on this screen clears the flag again.
        if(_startTime+_waitTimeToAllowedTap < Time.time)
		{
			_activateTapAction = true;
		}

        // Spawns the next crate only when crates remain, the current prize animation has finished,
        // the delay set in OnCompleteAnimation has elapsed and the static gate is open. The old
        // crate is destroyed before CreateCrates overwrites currentCrate.
        if (numberOfCrates > 0 && _currentCrateDestroyed && Time.time > _timeForNextCrate && !_isWaitForTap)
        {
            this.GetComponent<BELVONIAAnimatedSprite>().GotoAndStop("idle");
            _isWaitForTap = true;
            _currentCrateDestroyed = false; 
            DestroyImmediate(currentCrate.gameObject);
            CreateCrates();
             PlayButton.gameObject.SetActiveRecursively(false);
        }

        if (_updateCrateAmount)
        {
            promoCrateButton.gameObject.SetActiveRecursively(false);
            _updateCrateAmount = false; 
            if (numberOfCrates > 1)
            {
                PolarBowlerUtils.PrintMessage("Show amount of crates");
            }
        }
    }

    /// <summary>
    /// Creates the crates using for prefab animated characters. 
    /// </summary>
    protected virtual void CreateCrates()
    {
        PlayButton.gameObject.SetActiveRecursively(false);
        promoCrateButton.gameObject.SetActiveRecursively(false);

        GameObject g = (GameObject)Instantiate(cratePrefab);

        _currentCrateState = 0;
        
		currentCrate = g.GetComponent<Crate>();

        // Probabilities are rebuilt from CratePrizeManager for every crate, then one prize is
        // drawn; during the tutorial's crate step the draw is skipped and prize 0 is forced.
        DetermineProbabilityRangeOfPrizes();

        if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.CRATE_STEP)
        {
            _randomPrizeIndex = 0;
        }
        else
        {
            _randomPrizeIndex = GetRandomPrize();    
        }
        

        // The prize is fixed at spawn time: its texture goes onto the prize animation, which stays
        // disabled until the first tap.
        if (currentCrate.prizeAnimation)
        {
            // Indices below the boost count are counted as boosts, so the prize list is
            // expected to start with the boost entries.
            if (_randomPrizeIndex < BoostManager.Singleton.GetAmountOfBoosts())
            {
                RegularGameplayManager.Singleton.NumberOfBoostCollected++;
            }

            CratePrizeManager.GetPrizeByIndex(_randomPrizeIndex).SetPrizeTexture(currentCrate.prizeAnimation);
            currentCrate.prizeAnimation.enabled = false;
        }

        if(currentCrate.destroyEffect)
        {
            currentCrate.destroyEffect.SetActiveRecursively(false);
        }

        if(textPanelContainer)
        {
            textPanelContainer.enabled = false;
        }
		 
		CrateText.renderer.enabled = false;
    }
    protected void AdjustCameraViewPort()
    {
        Debug.Log("Entering camera view port");

        _cameraParent = GameObject.FindGameObjectWithTag(CraterCamera);
        _craterCamera = _cameraParent.GetComponent<Camera>();

        if (_craterCamera!=null)
        {
            // proportion is height over width; on a screen 1080 high and 1920 wide it is 0.5625,
            // so the left offset below is divided by 0.5625 (about 1.78 times larger) and the
            // width is multiplied by it, while top and height stay constant.
            float proportion = (float)Screen.height / (float) Screen.width;

            Debug.Log("CRATER RECT: screen height:" + Screen.height + " screen width: " + Screen.width + " proportion: "+ proportion);
            
            _craterCamera.rect = new Rect(Definitions.CRATER_RECT_LEFT_OFFSET/proportion - 0.001f/proportion,
                                          Definitions.CRATER_RECT_TOP_COORDINATE,
                                          Definitions.CRATER_RECT_WIDTH_PROPORTION*proportion,
                                          Definitions.CRATER_RECT_HEIGHT);
            Debug.Log("COORDINATES: " + (Definitions.CRATER_RECT_LEFT_OFFSET / proportion - 0.001f / proportion) + " , "+
                                                                               Definitions.CRATER_RECT_TOP_COORDINATE + " , "+
                                                                               Definitions.CRATER_RECT_WIDTH_PROPORTION * proportion + " , "+
                                                                               Definitions.CRATER_RECT_HEIGHT);
        }
        
    }
    /// <summary>
    /// Each accepted tap handles the state it finds. For states 0 and 1, the switch plays that
    /// tap's animation, and the else-if branch then advances the state and shows the matching Crate
    /// frame. State 2 skips the switch and opens the crate. Taps before _activateTapAction is set
    /// are only logged.
    /// </summary>
    protected virtual void CrateTapped(FPLUITap sender)
    {
        Debug.Log("Tap to activate");
        if(_activateTapAction)
        {
            Debug.Log("Tap allowed");
            switch(_currentCrateState)
            {
                case 0:
                    currentCrate.craterAnimation.CrossFade("1Tap_anim");
                    currentCrate.prizeAnimation.enabled  = true;
                    BELVONIASoundManager.Instance.PlaySFX(Definitions.UNLOCK_BOX_TAP);
                    Handheld.Vibrate();
                    break;
                case 1:
                    currentCrate.craterAnimation.CrossFade("2Tap_anim");
                    BELVONIASoundManager.Instance.PlaySFX(Definitions.UNLOCK_BOX_TAP_2);
                    Handheld.Vibrate();
                    break;
            }

            // Third tap: the state becomes 3, which no branch here handles, so later taps do
            // nothing until the next crate.
            if (_currentCrateState==2)
            {
                Handheld.Vibrate();
                _currentCrateState +=1;
			 	currentCrate.craterAnimation.CrossFade("3Tap_anim");

                if (currentCrate.destroyEffect)
                {
                    currentCrate.destroyEffect.SetActiveRecursively(true);
                }

                if (textPanelContainer)
                {
                    textPanelContainer.enabled = true;
                }

                // One crate is used up here; OnCompleteAnimation reads the remaining count to
                // choose between the next crate and the Play button.
                numberOfCrates -= 1;
            	MovePrizaAnimation();
                BELVONIASoundManager.Instance.PlaySFX(Definitions.UNLOCK_BOX_TAP);
                if (promoCrateButton && BrandBoostManager.campaingAvailable && !RegularGameplayManager.Singleton.GameType.Equals("mp") && TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP)
                {
                    this.GetComponent<BELVONIAAnimatedSprite>().GotoAndStop("close");
                    closeButtonLabel.gameObject.SetActiveRecursively(true);
                    freeCrateLabel.gameObject.SetActiveRecursively(true);
                    promoCrateButton.gameObject.SetActiveRecursively(true);
                    closeButtonLabel.Text = BELVONIALocalizer.LocalizeText(CLOSE_BTN_TXT);
                }
            }
            else if (_currentCrateState < _maxCrateState)
            {
                _currentCrateState +=1;
                this.Crate.GotoAndPlay(_currentCrateState);
            }
        }

    }
    
	/// <summary>
	/// Disables both buttons first so a second press cannot repeat the steps below. It then moves
	/// the tutorial from the crate step to the boost step, hides the brand boost, destroys the
	/// crate and lets RegularGameplayManager end the scene.
	/// </summary>
	private void PlayButtonPressed(FPLUIAnimatedButton sender)
	{
        EnableButtons(false);

        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);

		if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.CRATE_STEP)
		{
			TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.BOOST_STEP;
		}

        BrandBoostManager.Singleton.HideBrandBoost();
        Destroy(currentCrate.gameObject);
        RegularGameplayManager.Singleton.CrateSceneEnded();
	}    

    /// <summary>
    /// Disables both buttons while the promo runs; OnBrandBoostFinished re-enables them when the
    /// campaign plays, and OnPopupWillClose does so when an error popup is shown instead.
    /// </summary>
    private void OnPromoCrateButtonPressed(FPLUIAnimatedButton sender)
    {
		PBPopup lErrorPopup = null;

        EnableButtons(false);
        BrandBoostManager.Singleton.IsLoadedFromHud = false;

        if (PolarBowlerUtils.InternetConnectionAvailable())
        {
            if (BrandBoostManager.campaingAvailable)
            {
                BrandBoostManager.Singleton.OnBrandBoostFinished += OnBrandBoostFinished;
                BrandBoostManager.Singleton.ShowBrandBoost();
            }
            else
            {
                lErrorPopup = new PBPopup("Connection Lost", "Please try again");
            }
        }
        else
        {
            lErrorPopup = new PBPopup("No Internet Connection", "Please try again later");
        }

        if (lErrorPopup != null)
        {
            // Drops the crate camera to depth -1, below cameras of higher depth, while the popup
            // shows; OnPopupWillClose sets it back to 1.
            _craterCamera.depth = -1.0f;
            lErrorPopup.PlayCloseAnimation = false;
            lErrorPopup.OnPopupWillHide += OnPopupWillClose;
            lErrorPopup.Show();
        }
    }

    private void OnBrandBoostFinished(BrandBoostManager pSender)
    {
        EnableButtons(true);
        pSender.OnBrandBoostFinished -= OnBrandBoostFinished;
    }

	private void CreatePrize()
    {
      
        CrateText.renderer.enabled = true;
        CrateText.Text = CratePrizeManager.GetPrizeByIndex(_randomPrizeIndex).CratePrizeMessage();
    }

    /// <summary>
    /// Draws a number in [0, 100] and returns the first index whose cumulative bound exceeds it.
    /// With bounds [25, 100.001], a draw of 30 passes 25 and returns 1; because the last bound is
    /// above 100, every draw lands on some index.
    /// </summary>
    private int GetRandomPrize()
    {
        float lRand = UnityEngine.Random.Range(0f, 100f);
        int lPrizeIndex = -1;

        for (int i = 0; i < _rangeOfProbability.Length && lPrizeIndex == -1; ++i)
        {
            if (lRand < _rangeOfProbability[i])
            {
                lPrizeIndex = i;
            }
        }

        return lPrizeIndex;
    }

    /// <summary>
    /// Turns each prize's ProbabilityOfAppearance into cumulative percentage bounds. Weights 1 and
    /// 3 give a total of 4, so the bounds are 25 and 25 + 75 = 100. At least one prize is required,
    /// as index 0 is written unconditionally.
    /// </summary>
    private void DetermineProbabilityRangeOfPrizes()
    {
        int lAmountOfPrizes = CratePrizeManager.GetAmountOfPrizes();

        float[] lPrizesProbability = new float[lAmountOfPrizes];

        float lTotalWeight = 0;

        CratePrize lPrize = null;
        for (int i = 0; i < CratePrizeManager.GetAmountOfPrizes(); ++i)
        {
            lPrize = CratePrizeManager.GetPrizeByIndex(i);
            lPrizesProbability[i] = lPrize.ProbabilityOfAppearance;
            lTotalWeight += lPrizesProbability[i];
        }

        _rangeOfProbability = new float[lAmountOfPrizes];
        _rangeOfProbability[0] = 100 * lPrizesProbability[0] / lTotalWeight;

        for (int i = 1; i < lAmountOfPrizes; ++i)
        {
            _rangeOfProbability[i] = _rangeOfProbability[i - 1] + 100 * lPrizesProbability[i] / lTotalWeight;
        }

        // The last bound is forced just above 100 so a draw of exactly 100, or a float sum ending
        // slightly under 100, still maps to the last prize.
        _rangeOfProbability[lAmountOfPrizes - 1] = 100.001f;
    }

	protected void MovePrizaAnimation()
	{
        CratePrizeManager.GetPrizeByIndex(_randomPrizeIndex).AddToPlayerInventory(RegularGameplayManager.Singleton.CurrentPlayer);
        // iTween calls OnCompleteAnimation by name on this gameObject after the one-second move,
        // so renaming that method breaks the sequence; the prize was already added to the
        // inventory above.
        iTween.MoveTo(currentCrate.prizeContainer.gameObject, iTween.Hash ("position", endAnimationPoint.transform.position, "time", 1.0f, "oncomplete", "OnCompleteAnimation", "oncompletetarget", gameObject));
	}

    /// <summary>
    /// Shows the prize text and marks the crate finished. If crates remain, it arms Update to spawn
    /// the next one after _waitTimeForNextCrate seconds; otherwise it shows the Play button.
    /// </summary>
    private void OnCompleteAnimation()
    {
        CreatePrize();
        _currentCrateDestroyed = true;
        if (numberOfCrates > 0)
        {
            _timeForNextCrate = Time.time + _waitTimeForNextCrate;
            _isWaitForTap = false;
            _updateCrateAmount = true;
            _currentCrateDestroyed = true;
        }
        else
        {
            PlayButton.gameObject.SetActiveRecursively(true);
        }
    }

    private void OnPopupWillClose(PBPopup pSender)
    {
        _craterCamera.depth = 1.0f;
        EnableButtons(true);
    }

    private void EnableButtons(bool pEnable)
    {
        promoCrateButton.IsDisable = !pEnable;
        PlayButton.IsDisable = !pEnable;
    }
    #endregion
}
