using UnityEngine;

/// <summary>
/// Menu screen where the player picks one power-up before a throw, or declines and returns to the
/// game.
/// </summary>
public class BoostSelectionScreen : PolarBowlerMenuScreen
{
	public SinglePath mainCamera;
	
	public FPLUIAnimatedButton[] BoostButtons;
	public FPLUIAnimatedButton NoBoostButton;
	public BELVONIAText[] BoostAmount;
	public FPLUIButton controlsButton;	
		
	public BoostManager MyBoostManager
	{
		get{ return BoostManager.Singleton; }
	}
	
	bool _noBoostSelected = false;
	public static bool createPrefab = true;
	
	public bool NoBoostSelected{
		get { return _noBoostSelected; }
		set { _noBoostSelected = value; }
	}

    private bool _startFinished = false;
	//Event methods
	public override void Initialize()
	{
		//If the boosts are active in the boost manager, they shall be set on the game
		for(int i = 0; i < BoostButtons.Length; i++)
		{
			BoostButtons[i].OnClick = OnPowerButton;
			if (BoostButtons[i] == NoBoostButton)
			{
				SetBoostOnButton(BoostButtons[i], "no_boost");
			}
			else
			{
				// Button order must match the boost manager's index order, since button i shows
				// boost i.
				SetBoostOnButton(BoostButtons[i], MyBoostManager.GetBoostByIndex(i).boostLabel);
			}
		}
		
		NoBoostButton.OnClick = OnPowerButton;
     	// Escape is ignored until the buttons have been wired here.
     	_startFinished = true;
	}
	
	public override void Update()
	{
		base.Update();
		
		if(_startFinished)
		{
	        if(Input.GetKeyUp(KeyCode.Escape))
	        {
	            // Escape acts like the no-boost button, so it is honoured only while that button
	            // is visible, enabled and not disabled.
	            if(NoBoostButton.gameObject.active && NoBoostButton.enabled && !NoBoostButton.IsDisable)
	            {
	                // only goes back to game if the back button (No boosts button) is showing
	                GoBackToGame();
	            }
	        }
		}
	}
	
    public void OnControlsPressedDelegate(FPLUIButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
        _menuController.Goto( MenuManager.Screens.CONTROL_SELECTION);
    }
	
	public void OnBackButtonPress( FPLUIButton sender )
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		_menuController.Goto( MenuManager.Screens.ENV_SELECT );
	}
	
	public void OnPowerButton( FPLUIAnimatedButton sender ) 
	{
		BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);
		if(sender == NoBoostButton)//If the user choose no power, then the selected power is set with a value none and the boost selection is disable
		{			
            // During the tutorial's boost step the player cannot skip choosing a boost.
            if (TutorialManager.Singleton.CurrentPhase != TutorialManager.TUTORIAL_STEPS.BOOST_STEP)
			{
			    MyBoostManager.SelectedBoost = MyBoostManager.GetBoost(Boost.POWER_TYPE.NONE);
				MyBoostManager.IsBoostSelected = false;
				GoBackToGame();
			}
		}
		else//If the user choose one power, then the selected power is updated in the powermanager and its values are set
		{			
			int index = 0;
			// Cleared first so a tap on a boost the player does not own leaves no boost selected.
			MyBoostManager.SelectedBoost = null;
			bool wasCasted = false;
			Boost tempSelectedBoost = null;
			for(int i = 0; i < BoostButtons.Length; i++)
			{
				if (sender == BoostButtons[i])
				{
                    tempSelectedBoost = MyBoostManager.GetBoostByIndex(i);
					// A boost is accepted if the player owns it, if it is the none type, or in
					// arcade mode, where ownership is not checked.
					if(RegularGameplayManager.Singleton.CurrentPlayer.HasBoost(tempSelectedBoost.boostID) || tempSelectedBoost.boostID == Boost.POWER_TYPE.NONE || MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
					{
                        index = i;
                        MyBoostManager.SelectedBoost = MyBoostManager.GetBoostByIndex(index);
						wasCasted = true;
                        TutorialManager.Singleton.StopGestureAnimation();
					}
				}
			}
			
            if(wasCasted)
            {
				// Any level instance is replaced with a new copy of the prefab, unless
				// createPrefab was cleared to skip that once.
				if(MenuManager.selectedLevelInstance && createPrefab)
				{
					Destroy(MenuManager.selectedLevelInstance);
					MenuManager.selectedLevelInstance = null;
				}
				if(MenuManager.selectedLevelPrefab && createPrefab)
				{
					MenuManager.selectedLevelInstance = Instantiate(MenuManager.selectedLevelPrefab) as GameObject;
					// we have to reset again this value because apparently it is changed to a bigger value by some script attached to the pins
					HudControlsScreen.pinCount = 0f;
				}

				// createPrefab is restored after each accepted pick, so clearing it only skips the
				// next rebuild.
				createPrefab = true;
                GoBackToGame();				
            }
		}
	}

    private void GoBackToGame()
    {
        // Only arcade and regular modes are handled; any other mode leaves this screen showing.
        if (MenuManager.currentIngame == MenuManager.Ingames.ARCADE)
        {
        	_menuController.Goto( MenuManager.Screens.INGAME );
        }
        else if (MenuManager.currentIngame == MenuManager.Ingames.REGULAR)
        {
            _menuController.Goto(MenuManager.Screens.INGAME_REGULAR);
        }
    }
    //end event methods
	
	//**********************************
	//Others method
	//**********************************
	
	//Overload methods
	public override void EnterIdleMode()
	{
		SetBoostInventory();
	}
	
	//Private methods
	private void SetBoostInventory()
	{
        Player currentPlayer = RegularGameplayManager.Singleton.CurrentPlayer; //get current player in regular game

		Boost tempBoost = null;
		// Amount label i shows boost i's count, so the labels follow the same index order as the
		// buttons.
		for(int i = 0; i < BoostAmount.Length; i++)
		{
            tempBoost = MyBoostManager.GetBoostByIndex(i);
			BoostAmount[i].Text ="x" +  currentPlayer.GetAmountOfBoost(tempBoost.boostID);
		}
	}
	
	private void SetBoostOnButton( FPLUIAnimatedButton pButton, string pBoostName )
	{
		//find sprite object inside the button
		pButton.transform.FindChild("sprite").GetComponent<BELVONIAAnimatedSprite>().GotoAndStop(pBoostName);
	}
}
