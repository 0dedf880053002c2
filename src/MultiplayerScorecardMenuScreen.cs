/*
 * Shows a two-player end-of-game scorecard and animates each player's results. Start reads each
 * player's final bowling score and polar bonus categories into eight sorted values. It picks the
 * three largest with their localization keys, sums the other five, and zeroes the six score
 * frames. FixedUpdate then calls showAnimatedScores and checkForAnimationEnded on every physics
 * step. After the intro label is reached, they fill both panels, queue count-ups and start a
 * looping sound, and the sound stops once both total count-ups end. Boolean latches keep each
 * stage to one run, and the skip button leads to the main menu on a tie or to the winner screen
 * otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiplayerScorecardMenuScreen : PolarBowlerMenuScreen
{
    /*
     * CONSTANTS
     */
    private const int LAST_SCORE_INDEX = 9;
    private const string SCOREBOARD = "player_scoreboard";
    private const string INTRO_SCENE_ENDED_LABEL = "intro_ended";
    private const string ITEM_ANIM_ENDED_LABEL = "close";
    /// <summary>
    /// Keys looked up in the dictionary returned by GetTotalPolarScore; each must be present,
    /// because the Dictionary indexer throws KeyNotFoundException for a missing key.
    /// </summary>
    private const string MULTIPLIER = "multiplier";
    private const string BOOST_BONUS = "boostBonus";
    private const string PIN_HIT_BONUS = "pinHitBonus";
    private const string STRIKE_BONUS = "strikeBonus";
    private const string SPARE_BONUS = "spareBonus";
    private const string TIP_IT_BONUS = "tipItBonus";
    private const string VELOCITY_MULTIPLIER = "velocityMultiplier";

    /// <summary>
    /// Localization keys naming each category; GetBestScoresDescription stores them per rank and
    /// showAnimatedScores passes them to LocalizeText.
    /// </summary>
    private const string MULTIPLIER_B_TXT = "MultiplierBonusText";
    private const string BOOST_B_TXT = "BoostBonusText";
    private const string PIN_HIT_B_TXT = "PinHitBonusText";
    private const string STRIKE_B_TXT = "StrikeBonusText";
    private const string SPARE_B_TXT = "SpareBonusText";
    private const string TIP_IT_B_TXT = "TipItBonusText";
    private const string VELOCITY_B_TXT = "VelocityBonusText";
    private const string BOWLING_B_TXT = "BowlingBonusText";
    /// <summary>
    /// Label key for the fourth row, which shows the summed five smallest values rather than a
    /// single category.
    /// </summary>
    private const string OTHER_B_TXT = "OtherBonusesText";
    private const string TIE_TXT = "TieText";

    public FPLUIAnimatedButton restartRegularButton;
    public FPLUIAnimatedButton homeRegularButton;
    public FPLUIButton restartButton;
    public FPLUIButton homeButton;

    public FPLUIAnimatedButton skipButton;

    public GameObject playerWin;

    public BELVONIAText regularScoreFrame1;
    public BELVONIAText regularScoreFrame2;
    public BELVONIAText bonusScoreframe1;
    public BELVONIAText bonusScoreframe2;
    public BELVONIAText totalPolarScoreFrame1;
    public BELVONIAText totalPolarScoreFrame2;
    public BELVONIAText tieLabel;

    public BELVONIAAnimatedSprite animatedPlayer1Data;
    public BELVONIAAnimatedSprite animatedPlayer2Data;
    public BELVONIAAnimatedSprite animatedScorePlayer1Data;
    public BELVONIAAnimatedSprite animatedScorePlayer2Data;

    public BELVONIAText animatedDataPlayer1Text1, animatedDataPlayer1Text2, animatedDataPlayer1Text3, animatedDataPlayer1Text4;
    public BELVONIAText animatedDataPlayer2Text1, animatedDataPlayer2Text2, animatedDataPlayer2Text3, animatedDataPlayer2Text4;

    public BELVONIAText animatedScoreDataPlayer1Text1, animatedScoreDataPlayer1Text2, animatedScoreDataPlayer1Text3, animatedScoreDataPlayer1Text4;
    public BELVONIAText animatedScoreDataPlayer2Text1, animatedScoreDataPlayer2Text2, animatedScoreDataPlayer2Text3, animatedScoreDataPlayer2Text4;

    public BELVONIAText player1Name;
    public BELVONIAText player2Name;

    public Camera ScoreCamera;

    private bool _scoresPlayed = false;

    /// <summary>
    /// Eight values per player (seven polar categories plus the bowling score), sorted ascending so
    /// the three largest sit at the end.
    /// </summary>
    private List<float> _itemsScoreP1;
    private float _totalScoreP1;
    /// <summary>
    /// Latch so player 1's panel is filled and its animations started only once, even though the
    /// intro label check passes on many steps.
    /// </summary>
    private bool _playingScoreComponentP1;

    private List<float> _itemsScoreP2;
    private float _totalScoreP2;
    private bool _playingScoreComponentP2;

    private bool _isTie;
    private bool _needStopAnimation;
    /// <summary>
    /// Set when each player's total count-up has been queued; both must be set, with equal totals,
    /// before the tie label is written.
    /// </summary>
    private bool _isBonus1Finished;
    private bool _isBonus2Finished;

    /// <summary>
    /// Sum of the five smallest of the eight sorted values, shown as the other-bonuses row.
    /// </summary>
    private float _minorScoresP1;
    private float _minorScoresP2;

    /// <summary>
    /// Latches so each total count-up is queued once, on the first step its data animation is on
    /// its last frame.
    /// </summary>
    private bool _totalScorePlayedP1;
    private bool _totalScorePlayedP2;

    /// <summary>
    /// Localization keys for the first, second and third largest categories, filled by
    /// GetBestScoresDescription.
    /// </summary>
    private string _bestScoreP1;
    private string _secondScoreP1;
    private string _thirtScoreP1;

    private string _bestScoreP2;
    private string _secondScoreP2;
    private string _thirtScoreP2;

    private Dictionary<string, int> dictionaryP1;
    private Dictionary<string, int> dictionaryP2;

    /// <summary>
    /// Looping count-up channel; it stays null until the intro ends, so stop calls before that do
    /// nothing.
    /// </summary>
    private BELVONIASoundChannel _countAudioChannel;
    /// <summary>
    /// Copied from each total frame's TextScroller.AnimationEnded; both must be true before the
    /// count-up sound is stopped.
    /// </summary>
    private bool _animationEndedP1;
    private bool _animationEndedP2;
    private bool _countAudioStoped;

    /// <summary>
    /// Lets the looping count-up sound start only on the first step after the intro ends.
    /// </summary>
    private bool _canPlayCountUp = true;
    
    /// <summary>
    /// getScoresInfo runs before anything reads the lists, because showAnimatedScores indexes
    /// _itemsScoreP1/_itemsScoreP2 and the rank keys directly. The in-game camera is turned off
    /// before the score camera is turned on.
    /// </summary>
    public override void Start()
    {
        RegularGameplayManager.Singleton.DisableScoreboard();
        CreateButtons();
        getScoresInfo();
        SetScores();
        ActivateIngameCamera(false);
        ActivateCamera(true);

        // GameObject.Find returns null when no active object has that name, so the player-name
        // object must exist and be active when this screen starts.
        GameObject.Find(Definitions.PLAYER_NAME_TEXT_OBJECT_NAME).SetActiveRecursively(false);
    }

    /// <summary>
    /// Reverses Start's camera switch before handing control back to the base screen.
    /// </summary>
    public override void Exit()
    {
        ActivateCamera(false);
        ActivateIngameCamera(true);
        base.Exit();
    }

    /// <summary>
    /// Sets the camera component, its GameObject and all children together so the score view
    /// appears or hides as a whole.
    /// </summary>
    private void ActivateCamera(bool pActivate)
    {
        ScoreCamera.enabled = pActivate;
        ScoreCamera.gameObject.active = pActivate;
        ScoreCamera.gameObject.SetActiveRecursively(pActivate);
    }

    /// <summary>
    /// Only the FollowBall's IngameCamera is toggled; an object tagged as the main camera with a
    /// FollowBall component must exist.
    /// </summary>
    private void ActivateIngameCamera(bool pActivate)
    {
        FollowBall followBall = GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>();
        followBall.IngameCamera.enabled = pActivate;
    }

    public override void Initialize()
    {

    }
    
    /// <summary>
    /// Totals are final bowling score plus polar bonus and are used here only for tie detection.
    /// Example: 150+40 = 190 and 170+20 = 190 gives _isTie true. Whichever player leads, all six
    /// frames start at "0" so the count-ups begin from zero.
    /// </summary>
    private void SetScores()
    {
        _isTie = false;

        int p1Score = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScoreBonus();
        int p2Score = RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.GetTotalPolarScoreBonus();

        if (p2Score > p1Score)
        {
            regularScoreFrame1.Text = "0";

            bonusScoreframe1.Text = "0";

            totalPolarScoreFrame1.Text = "0";

            regularScoreFrame2.Text = "0";

            bonusScoreframe2.Text = "0";

            totalPolarScoreFrame2.Text = "0";
        }
        else
        {
            regularScoreFrame1.Text = "0";

            bonusScoreframe1.Text = "0";

            totalPolarScoreFrame1.Text = "0";

            regularScoreFrame2.Text = "0";

            bonusScoreframe2.Text = "0";

            totalPolarScoreFrame2.Text = "0";
        }

        if (p1Score == p2Score)
        {
            _isTie = true;
        }

        // Unity's object-to-bool conversion is false for a missing or destroyed reference, so an
        // unassigned name field is skipped; only player 1's name is set, from the alias.
        if (player1Name)
        {
            player1Name.Text = PlayerAliasHelper.GetTrimmedPlayerAlias();
        }
    }

    /// <summary>
    /// Only the skip button is wired on this screen.
    /// </summary>
    private void CreateButtons()
    {
        skipButton.OnClick += SkipRegularButton;
    }

    /// <summary>
    /// A tie has no winner screen, so the tie path goes straight to the main menu, resets the game,
    /// returns the camera to its main path and rewinds the scoreboard to frame 0.
    /// </summary>
    private void SkipRegularButton(FPLUIAnimatedButton sender)
    {
        BELVONIASoundManager.Instance.PlaySFX(Definitions.BUTTON_CLICK);

        if (_isTie == true)
        {
            _menuController.Goto(MenuManager.Screens.MAIN_MENU);
            ResetGame();
            GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>().StopFollow();
            GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().AddNewPoint();
            GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().ReturnToMainPath();
            ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0);
            ScoreboardManager.Singleton.DisableScoreBoard();
            ScoreboardManager.Singleton.DisablePlayerName();
            RegularGameplayManager.Singleton.IsGameStarted = false;
        }
        else
        {
            _menuController.Goto(MenuManager.Screens.MULTIPLAYEER_WINNER_SCREEN);
        }

        // Stops the looping count-up sound on either path, since this screen is being left.
        stopSFXs();
    }

    /// <summary>
    /// Example with eight values sorted to {0,5,10,20,30,40,50,120}: the top three are 120, 50 and
    /// 40 at indexes 7, 6 and 5. _minorScores is 30+20+10+5+0 = 65, read from indexes 4 down to 0.
    /// The index arithmetic assumes exactly eight entries.
    /// </summary>
    private void getScoresInfo()
    {
        //Player 1 Info
        dictionaryP1 = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScore();

        _itemsScoreP1 = new List<float>();
        _itemsScoreP1.Add(dictionaryP1[MULTIPLIER]);
        _itemsScoreP1.Add(dictionaryP1[BOOST_BONUS]);
        _itemsScoreP1.Add(dictionaryP1[PIN_HIT_BONUS]);
        _itemsScoreP1.Add(dictionaryP1[STRIKE_BONUS]);
        _itemsScoreP1.Add(dictionaryP1[SPARE_BONUS]);
        _itemsScoreP1.Add(dictionaryP1[TIP_IT_BONUS]);
        _itemsScoreP1.Add(dictionaryP1[VELOCITY_MULTIPLIER]);
        // The bowling score joins the list so it can rank among the top three like any bonus.
        _itemsScoreP1.Add(RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore);
        // Ascending sort; the display and GetBestScoresDescription both read the largest values
        // from the end.
        _itemsScoreP1.Sort();

        _minorScoresP1 = _itemsScoreP1[_itemsScoreP1.Count - 4] + _itemsScoreP1[_itemsScoreP1.Count - 5] + _itemsScoreP1[_itemsScoreP1.Count - 6] +
                            _itemsScoreP1[_itemsScoreP1.Count - 7] + _itemsScoreP1[_itemsScoreP1.Count - 8];

        // The bonus frame is later derived as this total minus the bowling score, for example 190
        // − 150 = 40.
        _totalScoreP1 = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScoreBonus();

        //Player 2 Info
        dictionaryP2 = RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.GetTotalPolarScore();

        _itemsScoreP2 = new List<float>();
        _itemsScoreP2.Add(dictionaryP2[MULTIPLIER]);
        _itemsScoreP2.Add(dictionaryP2[BOOST_BONUS]);
        _itemsScoreP2.Add(dictionaryP2[PIN_HIT_BONUS]);
        _itemsScoreP2.Add(dictionaryP2[STRIKE_BONUS]);
        _itemsScoreP2.Add(dictionaryP2[SPARE_BONUS]);
        _itemsScoreP2.Add(dictionaryP2[TIP_IT_BONUS]);
        _itemsScoreP2.Add(dictionaryP2[VELOCITY_MULTIPLIER]);
        _itemsScoreP2.Add(RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore);
        _itemsScoreP2.Sort();

        _minorScoresP2 = _itemsScoreP2[_itemsScoreP2.Count - 4] + _itemsScoreP2[_itemsScoreP2.Count - 5] + _itemsScoreP2[_itemsScoreP2.Count - 6] +
                            _itemsScoreP2[_itemsScoreP2.Count - 7] + _itemsScoreP2[_itemsScoreP2.Count - 8];

        _totalScoreP2 = RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore + RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.GetTotalPolarScoreBonus();


        // Must run after both lists are built and sorted, because it matches dictionary values
        // against their top three entries.
        GetBestScoresDescription();
    }

    /// <summary>
    /// Runs on every FixedUpdate. Each stage is guarded by a latch, so it waits for the intro
    /// label, fills the panels once, then queues each total once its data animation reaches the
    /// last frame.
    /// </summary>
    private void showAnimatedScores()
    {
        // Waits until the screen's AnimatedSprite reports the intro-ended label before revealing
        // any data.
        if(AnimatedSprite.GetCurrentLabel() == INTRO_SCENE_ENDED_LABEL)
        {
            if(_canPlayCountUp)
            {
                _canPlayCountUp = false;
                playCountUpSFX();
                Debug.Log("play sound");
            }

            if (_playingScoreComponentP1 == false)
            {
                _playingScoreComponentP1 = true;
                //p1 Texts
                animatedDataPlayer1Text1.Text = BELVONIALocalizer.LocalizeText(_bestScoreP1);
                animatedDataPlayer1Text2.Text = BELVONIALocalizer.LocalizeText(_secondScoreP1);
                animatedDataPlayer1Text3.Text = BELVONIALocalizer.LocalizeText(_thirtScoreP1);
                animatedDataPlayer1Text4.Text = BELVONIALocalizer.LocalizeText(OTHER_B_TXT);

                //p1 scores
                animatedScoreDataPlayer1Text1.Text = _itemsScoreP1[_itemsScoreP1.Count - 1].ToString();
                animatedScoreDataPlayer1Text2.Text = _itemsScoreP1[_itemsScoreP1.Count - 2].ToString();
                animatedScoreDataPlayer1Text3.Text = _itemsScoreP1[_itemsScoreP1.Count - 3].ToString();
                animatedScoreDataPlayer1Text4.Text = _minorScoresP1.ToString();

                regularScoreFrame1.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);
                bonusScoreframe1.GetComponent<TextScroller>().AddValue(_totalScoreP1 - RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);

                animatedPlayer1Data.GotoAndPlay("init");
                animatedScorePlayer1Data.GotoAndPlay("init");
            }
        }

        // This check runs on every step, independent of the intro label, and fires once when
        // player 1's data animation reaches its final frame.
        if(animatedPlayer1Data.CurrentFrame == animatedPlayer1Data.TotalFrames && _totalScorePlayedP1 == false)
        {
            _totalScorePlayedP1 = true;
            totalPolarScoreFrame1.GetComponent<TextScroller>().AddValue(_totalScoreP1, true);
            _isBonus1Finished = true;
        }
        
        // Player 2 is handled like player 1 but with the intro and latch tests combined in one
        // condition.
        if(AnimatedSprite.GetCurrentLabel() == INTRO_SCENE_ENDED_LABEL && _playingScoreComponentP2 == false)
        {
            _playingScoreComponentP2 = true;
            //p2 Texts
            animatedDataPlayer2Text1.Text = BELVONIALocalizer.LocalizeText(_bestScoreP2);
            animatedDataPlayer2Text2.Text = BELVONIALocalizer.LocalizeText(_secondScoreP2);
            animatedDataPlayer2Text3.Text = BELVONIALocalizer.LocalizeText(_thirtScoreP2);
            animatedDataPlayer2Text4.Text = BELVONIALocalizer.LocalizeText(OTHER_B_TXT);

            //p2 scores
            animatedScoreDataPlayer2Text1.Text = _itemsScoreP2[_itemsScoreP2.Count - 1].ToString();
            animatedScoreDataPlayer2Text2.Text = _itemsScoreP2[_itemsScoreP2.Count - 2].ToString();
            animatedScoreDataPlayer2Text3.Text = _itemsScoreP2[_itemsScoreP2.Count - 3].ToString();
            animatedScoreDataPlayer2Text4.Text = _minorScoresP2.ToString();

            regularScoreFrame2.GetComponent<TextScroller>().AddValue(RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);
            bonusScoreframe2.GetComponent<TextScroller>().AddValue(_totalScoreP2 - RegularGameplayManager.Singleton.GetPlayer(1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore, false);

            animatedPlayer2Data.GotoAndPlay("init");
            animatedScorePlayer2Data.GotoAndPlay("init");
        }

        if(animatedPlayer2Data.CurrentFrame == animatedPlayer2Data.TotalFrames && _totalScorePlayedP2 == false)
        {
            _totalScorePlayedP2 = true;
            totalPolarScoreFrame2.GetComponent<TextScroller>().AddValue(_totalScoreP2, true);
            _isBonus2Finished = true;
        }

        // Both flags are cleared after the label is written so it is set only once.
        if(_isBonus1Finished && _isBonus2Finished && _totalScoreP1 == _totalScoreP2)
        {
            _isBonus1Finished = false;
            _isBonus2Finished = false;
            tieLabel.Text = BELVONIALocalizer.LocalizeText(TIE_TXT);
        }
    }

    /// <summary>
    /// Display staging and sound shutdown both advance only here, once per physics step.
    /// </summary>
    public virtual void FixedUpdate ()
    {
        showAnimatedScores();
        checkForAnimationEnded();
    }

    /// <summary>
    /// Looping keeps the count-up sound going until stopSFXs turns looping off and stops it.
    /// </summary>
    private void playCountUpSFX()
    {
        _countAudioChannel = BELVONIASoundManager.Instance.PlaySFX(Definitions.COUNT_UP, BELVONIASoundChannel.Priorities.Normal);
        _countAudioChannel.Channel.loop = true;
    }

    /// <summary>
    /// AnimationEnded is cleared right after it is read, so each end is latched once into this
    /// screen's own flags.
    /// </summary>
    private void checkForAnimationEnded()
    {
        if(totalPolarScoreFrame1.GetComponent<TextScroller>().AnimationEnded == true)
        {
            totalPolarScoreFrame1.GetComponent<TextScroller>().AnimationEnded = false;
            _animationEndedP1 = true;
        }

        if(totalPolarScoreFrame2.GetComponent<TextScroller>().AnimationEnded == true)
        {
            totalPolarScoreFrame2.GetComponent<TextScroller>().AnimationEnded = false;
            _animationEndedP2 = true;
        }

        // The channel is null until the intro has played, and _countAudioStoped keeps the stop
        // from repeating every step.
        if(_countAudioChannel != null && _animationEndedP1 && _animationEndedP2 && _countAudioStoped == false)
        {
            _countAudioStoped = true;
            stopSFXs();
        }
    }

    /// <summary>
    /// Looping is disabled before Stop.
    /// </summary>
    private void stopSFXs()
    {
        if (_countAudioChannel != null)
        {
            _countAudioChannel.Channel.loop = false;
            _countAudioChannel.Stop();
            Debug.Log("stop sound");
        }
    }

    /// <summary>
    /// For each player, walks ranks 1–3 from the largest sorted value. Each rank gets the first
    /// unclaimed category, in the fixed order multiplier, boost, pin hit, strike, spare, tip it,
    /// velocity, bowling, whose value equals it. Claimed flags stop equal values from reusing one
    /// category. Example: if boost and strike are both 50 and ranks 1 and 2 are 50, boost takes
    /// rank 1 and strike rank 2. Every sorted value came from one of these categories, so each rank
    /// finds a match.
    /// </summary>
    private void GetBestScoresDescription()
    {
        Dictionary<string, int> dictionary;
        List<float> items = new List<float>();
        string maxValueString = string.Empty;
        string secondValueString = string.Empty;
        string thirtValueString = string.Empty;
        bool isMultiplierScoreP = false;
        bool isBoostBonusP = false;
        bool isPinBonusP = false;
        bool isStrikeBonusP = false;
        bool isSpareBonusP = false;
        bool isTipItBonusP = false;
        bool isVelBonusP = false;
        bool isBowlingScoreP = false;

        for (int iP = 1; iP <= 2; iP++)
        {

            if(iP == 1)
            {
                dictionary = dictionaryP1;
                items = _itemsScoreP1;
            }
            else
            {
                dictionary = dictionaryP2;
                items = _itemsScoreP2;
            }

            for (int i = 1; i <= 3; i++)
            {
                // Dictionary ints are compared with the float list entries after implicit
                // conversion, the same conversion used when the list was built.
                if (dictionary[MULTIPLIER] == items[items.Count - i] && !isMultiplierScoreP)
                {
                    isMultiplierScoreP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = MULTIPLIER_B_TXT;
                            break;
                        case 2:
                            secondValueString = MULTIPLIER_B_TXT;
                            break;
                        case 3:
                            thirtValueString = MULTIPLIER_B_TXT;
                            break;
                    }
                }
                else if (dictionary[BOOST_BONUS] == items[items.Count - i] && !isBoostBonusP)
                {
                    isBoostBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = BOOST_B_TXT;
                            break;
                        case 2:
                            secondValueString = BOOST_B_TXT;
                            break;
                        case 3:
                            thirtValueString = BOOST_B_TXT;
                            break;
                    }
                }
                else if (dictionary[PIN_HIT_BONUS] == items[items.Count - i] && !isPinBonusP)
                {
                    isPinBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = PIN_HIT_B_TXT;
                            break;
                        case 2:
                            secondValueString = PIN_HIT_B_TXT;
                            break;
                        case 3:
                            thirtValueString = PIN_HIT_B_TXT;
                            break;
                    }
                }
                else if (dictionary[STRIKE_BONUS] == items[items.Count - i] && !isStrikeBonusP)
                {
                    isStrikeBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = STRIKE_B_TXT;
                            break;
                        case 2:
                            secondValueString = STRIKE_B_TXT;
                            break;
                        case 3:
                            thirtValueString = STRIKE_B_TXT;
                            break;
                    }
                }
                else if (dictionary[SPARE_BONUS] == items[items.Count - i] && !isSpareBonusP)
                {
                    isSpareBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = SPARE_B_TXT;
                            break;
                        case 2:
                            secondValueString = SPARE_B_TXT;
                            break;
                        case 3:
                            thirtValueString = SPARE_B_TXT;
                            break;
                    }
                }
                else if (dictionary[TIP_IT_BONUS] == items[items.Count - i] && !isTipItBonusP)
                {
                    isTipItBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = TIP_IT_B_TXT;
                            break;
                        case 2:
                            secondValueString = TIP_IT_B_TXT;
                            break;
                        case 3:
                            thirtValueString = TIP_IT_B_TXT;
                            break;
                    }
                }
                else if (dictionary[VELOCITY_MULTIPLIER] == items[items.Count - i] && !isVelBonusP)
                {
                    isVelBonusP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = VELOCITY_B_TXT;
                            break;
                        case 2:
                            secondValueString = VELOCITY_B_TXT;
                            break;
                        case 3:
                            thirtValueString = VELOCITY_B_TXT;
                            break;
                    }
                }
                else if (RegularGameplayManager.Singleton.GetPlayer(iP - 1).PlayerGame.PlayerScores[LAST_SCORE_INDEX].TotalScore == items[items.Count - i] && !isBowlingScoreP)
                {
                    isBowlingScoreP = true;

                    switch (i)
                    {
                        case 1:
                            maxValueString = BOWLING_B_TXT;
                            break;
                        case 2:
                            secondValueString = BOWLING_B_TXT;
                            break;
                        case 3:
                            thirtValueString = BOWLING_B_TXT;
                            break;
                    }
                }
            }

            // Flags reset so the second player starts with no categories claimed.
            isMultiplierScoreP = false;
            isBoostBonusP = false;
            isPinBonusP = false;
            isStrikeBonusP = false;
            isSpareBonusP = false;
            isTipItBonusP = false;
            isVelBonusP = false;
            isBowlingScoreP = false;

            if (iP == 1)
            {
                _bestScoreP1 = maxValueString;
                _secondScoreP1 = secondValueString;
                _thirtScoreP1 = thirtValueString;
            }
            else
            {
                _bestScoreP2 = maxValueString;
                _secondScoreP2 = secondValueString;
                _thirtScoreP2 = thirtValueString;
            }

        }

    }
}
