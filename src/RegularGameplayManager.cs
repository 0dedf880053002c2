/*
 * Runs the turn cycle of a regular game and keeps its players and end-of-game counters.
 * PlayerTurnDidEnd arms a 1.5 s delay, after which Update shows the spare or strike screen or
 * calls SpareStrikeSceneEnded, leading to the crates screen or the cut scene. StartBearReturnScene
 * shows the return screen or, inside the tutorial, skips it. BearReturnSceneEnded then shows the
 * scorecard at game end or starts the next turn, passing the turn on when the scoreboard reports a
 * finished round. Managers are found by tag or name on first use and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegularGameplayManager : MonoBehaviour {

	private bool _isSinglePlayer = true;
	private bool _isGameFirstTime = true;

	private ScoreboardManager _scoreboard;
	
	/// <summary>
	/// Created empty on first access through ListOfPlayers; CreatePlayer fills it and
	/// CurrentPlayerIndex indexes it.
	/// </summary>
	private List<Player> _listOfPlayers;
	static RegularGameplayManager _singleton;
	/// <summary>
	/// Copy of ListOfPlayers[_currentPlayerIndex], refreshed only by the CurrentPlayerIndex setter,
	/// so it stays null until an index is assigned.
	/// </summary>
	private Player _currentPlayer;
	
	private int _currentPlayerIndex;
	
    /// <summary>
    /// Update compares this with the spare and strike results to choose the next screen; the bear
    /// return paths set it back to the regular result.
    /// </summary>
    private string _currentPlayerLastShotResult;
	private bool _isGameStarted;
	private int _numberOfBoostUsed;
	private int _crateDropped;
	private int _cratePickedUp;
	private int _numberOfBoostCollected;
	private string _gameType;
	private string _endGameType;
	
	/// <summary>
	/// Counts held as floats and passed on as floats to analytics in ReportEndGameEvents.
	/// </summary>
	private float _numberOfGutters;
	private float _framesWithBumperOn;
	private float _framesWithAltControl;

	private bool _isAltControlActive;
	private bool _isBumperAtive;

	/// <summary>
	/// Deadline set by PlayerTurnDidEnd to _timeForContinue seconds after the turn ends; Update
	/// acts once Time.time passes it while _loadNextAnimation is set.
	/// </summary>
	private float _currentTime;
	private bool _loadNextAnimation;
    private bool _bearShot;
	private float _timeForContinue = 1.5f;
    
    protected bool _showCraterScene;
	
	protected MenuManager _menuController;
    protected PinManager _pinManager;

    public bool BearShot
    {
        get { return _bearShot; }
        set { _bearShot = value; }
    }

	public float FramesWithBumperOn
	{
		get { return _framesWithBumperOn; }
		set { _framesWithBumperOn = value; }
	}

	public float FramesWithAltControl
	{
		get { return _framesWithAltControl; }
		set { _framesWithAltControl = value; }
	}

	public bool IsAltControlActive
	{
		get { return _isAltControlActive; }
		set { _isAltControlActive = value; }
	}
	
	public bool IsBumperAtive
	{
		get { return _isBumperAtive; }
		set { _isBumperAtive = value; }
	}

	public float NumberOfGutters
	{
		get { return _numberOfGutters; }
		set { _numberOfGutters = value; }
	}

	public string EndGameType
	{
		get { return _endGameType; }
		set { _endGameType = value; }
	}
	
	public string GameType
	{
		get { return _gameType; }
		set { _gameType = value; }
	}

	public int NumberOfBoostCollected
	{
		get { return _numberOfBoostCollected; }
		set { _numberOfBoostCollected = value; }
	}

	public int CrateDropped
	{
		get { return _crateDropped; }
		set { _crateDropped = value; }
	}

	public int CratePickedUp
	{
		get { return _cratePickedUp; }
		set { _cratePickedUp = value; }
	}

	public int NumberOfBoostUsed
	{
		get { return _numberOfBoostUsed; }
		set { _numberOfBoostUsed = value; }
	}
	
	public bool IsGameFirstTime
	{
		get { return _isGameFirstTime; }
		set { _isGameFirstTime = value; }
	}

    public bool IsSinglePlayer
    {
        get { return _isSinglePlayer; }
        set { _isSinglePlayer = value; }
    }

	public bool IsGameStarted
	{
		get { return _isGameStarted; }
		set { _isGameStarted = value; }
	}

    /// <summary>
    /// Found by object name on first use, then cached; ShowScoreCard reads the field directly, so
    /// it relies on this having run before.
    /// </summary>
    public MenuManager MenuController
    {
        get
        {
            if (_menuController == null)
                _menuController = GameObject.Find("pb_menu_manager_pf").GetComponent<MenuManager>();
            return _menuController;
        }
    }

    private ScoreboardManager Scoreboard
    {
        get
        {
            if (_scoreboard == null)
                _scoreboard = ScoreboardManager.Singleton;
            return _scoreboard;
        }
    }
	
	private List<Player> ListOfPlayers
	{
		get
		{
			if (_listOfPlayers == null)
				_listOfPlayers = new List<Player>();
			return _listOfPlayers;
		}
	}
	
	/// <summary>
	/// Looks up the tagged object on first access; if none exists, a new GameObject carrying a
	/// fresh component is created instead, and that instance starts with no players until
	/// CreatePlayer runs.
	/// </summary>
	public static RegularGameplayManager Singleton
	{
		get
		{
			if (_singleton == null)
			{
				GameObject obj = GameObject.FindGameObjectWithTag(Definitions.REGULAR_GAMEPLAY_MANAGER_TAG);
				if (obj == null)
				{
					obj = new GameObject("RegularGameplayManager");
					_singleton = obj.AddComponent<RegularGameplayManager>();
					if(Debug.isDebugBuild)
						Debug.LogWarning("Created RegularGameplayManager object because it wasn't found on the scene");
                }
                else
                {
					_singleton = GameObject.FindGameObjectWithTag(Definitions.REGULAR_GAMEPLAY_MANAGER_TAG).GetComponent<RegularGameplayManager>();
                }
            }
			return _singleton;
		}
	}
	
	public Player CurrentPlayer
	{
		get { return _currentPlayer; }
	}

    public bool ShowCraterScene
    {
        get { return _showCraterScene; }
        set { _showCraterScene = value; }
    }
	
	/// <summary>
	/// Assigning also refreshes _currentPlayer, so CurrentPlayer follows the index; an out-of-range
	/// value is logged before the list lookup.
	/// </summary>
	public int CurrentPlayerIndex
	{
		get { return _currentPlayerIndex; }
		set
		{
			_currentPlayerIndex = value;
			if (_currentPlayerIndex >= GetAmountOfPlayers())
			{
				Debug.LogError("Invalid index assigned to CurrentPlayerIndex! Current amount of players: " + GetAmountOfPlayers() + " Index received: " + _currentPlayerIndex);
			}
			_currentPlayer = ListOfPlayers[_currentPlayerIndex];
		}
	}
	
	public PinManager MyPinManager
	{
		get
        {
			if (_pinManager == null)
                _pinManager = GameObject.FindGameObjectWithTag(Definitions.PIN_MANAGER_TAG).GetComponent<PinManager>();
            return _pinManager;
        }
        set { _pinManager = value; }
	}
    public string CurrentPlayerLastShotResult
    {
        get { return _currentPlayerLastShotResult; }
        set { _currentPlayerLastShotResult = value; }
    }
	
	public void PlayerTurnWillStart(Character pSender)
	{
        ScoreboardManager.Singleton.EnableScoreBoard();
        if (!IsSinglePlayer)
        {
            ScoreboardManager.Singleton.EnablePlayerName();
        }

        SetUpShotForPlayer();
	}
	
	private void SetUpShotForPlayer()
	{
		// A finished round first passes the turn on and clears the flag, so the board below is
		// filled with the next player's rounds; with two players, index 1 becomes (1 + 1) % 2 = 0.
		if (ScoreboardManager.Singleton.IsRoundFinished)
		{
			GiveTurnToNextPlayer();
			ScoreboardManager.Singleton.IsRoundFinished = false;
		}
		
		ScoreboardManager.Singleton.FillAllScores(CurrentPlayer.PlayerGame.PlayerScores, CurrentPlayer.PlayerGame.CurrentRound);
        GameObject playerObject = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);  
        if (playerObject)
        {
            RegularCharacter character = playerObject.GetComponent<RegularCharacter>();
            character.ChangePlayer();
        }
	}

	/// <summary>
	/// Switches no screen itself: it frees memory, records whether a crate was collected and arms
	/// Update to continue after _timeForContinue seconds.
	/// </summary>
	public void PlayerTurnDidEnd(bool pDidCollectCrater, Character pSender)
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        ShowCraterScene = pDidCollectCrater;
        _loadNextAnimation = true;
        _currentTime = Time.time + _timeForContinue;

	}

    /// <summary>
    /// Outside the finished tutorial, the return is skipped the way BearReturnScreen skips it: bear
    /// return reset, character restored, regular result set and BearReturnSceneEnded called at
    /// once. Otherwise RETURN_SCREEN is shown.
    /// </summary>
    public void StartBearReturnScene()
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);
        RegularCharacter character = null;
        if(playerObject)
        {
            character = playerObject.GetComponent<RegularCharacter>();
            character.StartReturnBearProcess();
        }
        if (TutorialManager.Singleton.CurrentPhase != TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP)
        {
            if (playerObject)
            {
                character.bearReturn.Reset();
                character.Restore();
            }
            Singleton.CurrentPlayerLastShotResult = Definitions.REGULAR_SHOT_RESULT;
            Singleton.BearReturnSceneEnded();
        }
        else {
            MenuController.Goto(MenuManager.Screens.RETURN_SCREEN);
        }
        

    }

    /// <summary>
    /// Resets the current pins and moves the camera before the cut scene. The character's events
    /// are cleared first, so a 7-10 split is the only event added here.
    /// </summary>
    private void StartCutSceneScreen()
    {
        MyPinManager.RestartCurrentPins();
        GameObject playerObject = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);  
        if (playerObject)
        {
            RegularCharacter character = playerObject.GetComponent<RegularCharacter>();
            character.TakeCameraToReturnCave();
            character.GetBear().HideCurrentBear();
            character.ClearEvents();

            if (MyPinManager.IsSplit7_10())
            {
                character.AddEvent(Character.GameEvent.SPLIT_7_10);
                Debug.Log("split 7 10");
            }
        }
        MenuController.Goto(MenuManager.Screens.CUT_SCENE_SCREEN);
    }

	/// <summary>
	/// When called from Update, the argument is the scoreboard's IsRoundFinished, so a finished
	/// round also racks a full new set of pins.
	/// </summary>
	public void SpareStrikeSceneEnded(bool pWasSpareOrStrike)
    {
        if (pWasSpareOrStrike)
        {
            MyPinManager.DestroyAllPins();
            MyPinManager.RestartAllPins();
        }

        // A collected crate goes to the crates screen with the scoreboard and name hidden;
        // CrateSceneEnded then continues to the cut scene.
        if (ShowCraterScene)
        {
            MenuController.Goto(MenuManager.Screens.CRATES_SCREEN);
            ScoreboardManager.Singleton.DisableScoreBoard();
            ScoreboardManager.Singleton.DisablePlayerName();
        }
        else
        {
			StartCutSceneScreen();
        }
	}

    public void CrateSceneEnded()
    {
		StartCutSceneScreen();
    }
	
	/// <summary>
	/// Decides what follows the bear return: the scorecard at game end, the boost selection during
	/// the tutorial boost step, or the regular in-game screen. The next turn is set up in every
	/// case but game end.
	/// </summary>
	public void BearReturnSceneEnded()
    {		
		// Game end returns early, before PlayerTurnWillStart, after showing the scorecard and
		// reporting analytics.
		if(IsGameFinished())
        {
	        ShowScoreCard();
			EndGameType = "fin";
			ReportEndGameEvents();
			// Starts from 0 when the key is missing, so the first finished game stores 1.
			int completedGames = 0;
			if(PlayerPrefs.HasKey(Definitions.COMPLETED_GAMES_KEY)) {
				completedGames = PlayerPrefs.GetInt(Definitions.COMPLETED_GAMES_KEY);
			}
			completedGames++;
			PolarBowlerUtils.PrintMessage("Completed games: "+completedGames);
			PlayerPrefs.SetInt(Definitions.COMPLETED_GAMES_KEY, completedGames);
			return;
		}
        else if (TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.BOOST_STEP)
        {
            MenuController.Goto(MenuManager.Screens.BOOST_SELECT);
		}
        else
        {            
			MenuController.Goto(MenuManager.Screens.INGAME_REGULAR);
        }

		PlayerTurnWillStart(null);
    }
	
	/// <summary>
	/// Pins and scoreboard pins are reset before the players. The later CurrentPlayerIndex = 0
	/// needs at least one player, unlike ResetPlayers, which checks the count first.
	/// </summary>
	public void ResetGameState()
	{
		HudControlsScreen.pinCount = 0f;
		MyPinManager.DestroyAllPins();
		MyPinManager.RestartAllPins();
        ScoreboardManager.Singleton.RestartCurrentPins();
		ResetPlayers();
		CurrentPlayerIndex = 0;
        ShowCraterScene = false;
        BrandBoostManager.Singleton.StopDrag = false;
        AddSystemManager.Singleton.StopDrag = false;
	}
	
	public void ResetPlayers()
	{
		// Each player resets its own game state; with no players the loop and the index assignment
		// are both skipped.
		for (int i = 0; i != GetAmountOfPlayers(); i++)
		{
			ListOfPlayers[i].ResetPlayer();
		}
		if (GetAmountOfPlayers() > 0)
			CurrentPlayerIndex = 0;
	}
	
	/// <summary>
	/// Replaces all players with pNumberOfPlayers fresh ones, each with its rounds created before
	/// it is added. A count of 0 or less is logged and leaves the list empty before the index is
	/// set to 0.
	/// </summary>
	public void CreatePlayer(int pNumberOfPlayers)
	{
		ListOfPlayers.Clear();

		if (pNumberOfPlayers <= 0)
		{
			Debug.LogError("Number of players must be a positive number!");
		}
		
		for (int i = 0; i < pNumberOfPlayers; i++)
		{
			Player newPlayer = new Player();
			newPlayer.PlayerGame.CreateAllRounds();
			ListOfPlayers.Add(newPlayer);
		}
		
		CurrentPlayerIndex = 0;
	}
	
	/// <summary>
	/// Wraps around: with three players, index 2 becomes (2 + 1) % 3 = 0.
	/// </summary>
	public void GiveTurnToNextPlayer()
	{
		CurrentPlayerIndex = (CurrentPlayerIndex + 1) % GetAmountOfPlayers();
	}

	/// <summary>
	/// The rows are created only once; after creation they are handed to the board's ScrollManager,
	/// and the board is enabled again.
	/// </summary>
	public virtual void EnableScoreboard()
	{
		ScoreboardManager scoreBoard = ScoreboardManager.Singleton;
		scoreBoard.EnableScoreBoard();
		ScrollManager scroll = scoreBoard.gameObject.GetComponent<ScrollManager>();
		
		if (!scoreBoard.IsScoreboardCreated)
		{
			scoreBoard.CreateScore();
			scroll.SetItemsScroll(scoreBoard.ScoreManager);
			scoreBoard.EnableScoreBoard();
		}
	}
	
	public virtual void DisableScoreboard()
	{
		ScoreboardManager.Singleton.DisableScoreBoard();
	}
	
	public Player GetPlayer(int pPlayerNumber)
	{
		if (pPlayerNumber >= GetAmountOfPlayers())
		{
			Debug.LogError("Invalid player number received at GetPlayer in RegularGamePlayManager. Current ammount of players: " + GetAmountOfPlayers() + " Player number received: " + pPlayerNumber);
		}
		return ListOfPlayers[pPlayerNumber];
	}
	
	public int GetAmountOfPlayers()
	{
		return ListOfPlayers.Count;
	}
	
	/// <summary>
	/// Only the last player's state is checked, since the rotation gives that player the last turn
	/// of each round; with no players the game counts as unfinished.
	/// </summary>
	public bool IsGameFinished()
	{
		bool isGameFinished = false;
		
		if (GetAmountOfPlayers() > 0)
		{
			isGameFinished = ListOfPlayers[GetAmountOfPlayers() - 1].IsPlayerGameFinished;
		}
        
		return isGameFinished;
	}
	
	/// <summary>
	/// Leaderboards get player 0's polar bonus and frame-9 total as two scores; their sum is only
	/// logged, for example a bonus of 40 and 150 pins log 190. The scorecard chosen depends on the
	/// player count.
	/// </summary>
	public void ShowScoreCard()
	{
		GameObject labelGameObject = GameObject.FindGameObjectWithTag(Definitions.PLAYER_NAME_LABEL);
		if(labelGameObject) { // Hiding player corner
			labelGameObject.gameObject.SetActiveRecursively(false);
		}
        
		ScoreboardManager.Singleton.DisableScoreBoard();
        
		long polarBonus = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.GetTotalPolarScoreBonus();
		long pbScore = RegularGameplayManager.Singleton.GetPlayer(0).PlayerGame.PlayerScores[9].TotalScore;
		
		long totalScore = (polarBonus + pbScore);
		Debug.Log("Reporting score to leaderboards: " + totalScore);
		GameCenterWrapper gameCenter = GameCenterWrapperFactory.GetInstanceForCurrentDevice();
		gameCenter.ReportLeaderboardScore(Definitions.ANDROID_POLAR_SCORE_LEADERBOARD_ID, polarBonus);
		gameCenter.ReportLeaderboardScore(Definitions.ANDROID_BOWLING_SCORE_LEADERBOARD_ID, pbScore);
		
		if (GetAmountOfPlayers() == 1)
		{
			_menuController.Goto(MenuManager.Screens.SINGLE_SCORECARD);
		}
		else
		{
			_menuController.Goto(MenuManager.Screens.MULTIPLAYER_SCORECARD);
		}
		
	}
	
	/// <summary>
	/// Sends the counters gathered during the game; the stats event uses CurrentPlayer's round and
	/// bonus, whereas ShowScoreCard reads player 0.
	/// </summary>
	public void ReportEndGameEvents()
	{
		AnalyticsTracking.Singleton.EndGameEvent(_endGameType, _gameType);
		AnalyticsTracking.Singleton.GameStatsEvent(_gameType, CurrentPlayer.PlayerGame.CurrentRound, CurrentPlayer.PlayerGame.GetTotalPolarScoreBonus(), _numberOfGutters);
		AnalyticsTracking.Singleton.GameSettingsStats(_gameType, _framesWithBumperOn, _framesWithAltControl);
		AnalyticsTracking.Singleton.ItemStatsEvent(_gameType, _numberOfBoostUsed);
		AnalyticsTracking.Singleton.ItemDropEvent(_gameType, _crateDropped);
		AnalyticsTracking.Singleton.ItemPickupEvent(_gameType, _cratePickedUp);
		AnalyticsTracking.Singleton.ItemCollectedEvent(_gameType, _numberOfBoostCollected);
		AnalyticsTracking.Singleton.ItemUsedEvent(_gameType, _numberOfBoostUsed);
	}

    /// <summary>
    /// Runs once per armed turn end, because _loadNextAnimation is cleared first. Spare and strike
    /// results get their own screens; any other result goes straight to SpareStrikeSceneEnded.
    /// </summary>
    void Update()
    {
        if (Time.time > _currentTime && _loadNextAnimation)
        {
			_loadNextAnimation = false;	
			MyPinManager.HideCurrentPins();
            if(CurrentPlayerLastShotResult == Definitions.SPARE_SHOT_RESULT)
            {
                MenuController.Goto(MenuManager.Screens.SPARE_SCREEN);
            }
			else if (CurrentPlayerLastShotResult == Definitions.STRIKE_SHOT_RESULT)
			{
				MenuController.Goto(MenuManager.Screens.STRIKE_SCREEN);
			}
            else
            {
                SpareStrikeSceneEnded(Scoreboard.IsRoundFinished);
            }
        }
    }
}
