/*
 * Drives the main menu. On start it applies the saved control scheme, sets default volumes and
 * wires the four buttons. It then runs a loading sequence: server messages load first, then Game
 * Center login is checked, then loading finishes. Progress is kept in flags and start times that
 * Update polls each frame, both to stop the activity indicator after a minimum wait and to time
 * out the message load or the authentication. Static flags keep first-session state across menu
 * instances, and the buttons start one- or two-player games, open options, or show achievements
 * after authenticating on demand.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class MainMenuScreen : PolarBowlerMenuScreen {
	private const string LOADING_TXT = "LoadingText";
	
	/////////////////////////// EXPOSED VARIABLES ////////////////////////////
	public BELVONIAAnimatedSprite scene;
	public FPLUIAnimatedButton playButton;
	public FPLUIAnimatedButton optionsButton;
	public FPLUIAnimatedButton polarCaveButton;
	public FPLUIAnimatedButton achievementButton;
	public GameObject controlsScenePrefab;
	public GameObject loadingScreen;
	public AudioClip menuMusic;
	public GameObject removeAdsPrefab;
	public GameObject removeAdsButton;
	
	/////////////////////////// PRIVATE VARIABLES ////////////////////////////
	private float _loadWaitTime = 4.0f; // 4 seconds
	/// <summary>
	/// While true, Update stops the activity indicator once _loadWaitTime seconds have passed since
	/// _startTime, then clears it; LoadingFinished and the authentication timeout set it again.
	/// </summary>
	private bool _loadIngame = true;
	private bool _muteOldValue;
	private bool _uiEnabled;
	private bool _authenticatingFromButton;
	private bool _audioEnabled;
	
	/// <summary>
	/// Static, so it stays false for later menu instances in the same run; only the first Start
	/// loads achievement data and leaves the menu audio to Update.
	/// </summary>
	private static bool _firstSession = true;
	/// <summary>
	/// Static; lets Update play the menu audio once after the first loading ends, while later Start
	/// calls play it directly.
	/// </summary>
	private static bool _firstLoadingFinished = true;
	
	// Game Center
	private static bool _firstTimeAppWasLaunched;
	/// <summary>
	/// Set in the first session; makes LoadMessages run the indicator and finish loading even with
	/// no internet connection, and is cleared once used.
	/// </summary>
	private static bool _gameCenterNeedsLoadingAnimation;
	
	// Activity Indicator
	private ActivityIndicatorScreenController _activityController;
	
	/// <summary>
	/// Counts failed authentications started from the achievements button; reset after the second
	/// failure and on any success.
	/// </summary>
	private int _consecutiveAuthenticationFails;
	
	/// <summary>
	/// These start times use Time.timeSinceLevelLoad, matching CheckForTimeout, while _startTime
	/// uses Time.time.
	/// </summary>
	private float _gameCenterStartTime;
	private float _messageSystemStartTime;
	
	/// <summary>
	/// Update checks at most one wait per frame: the message wait is only tested while no Game
	/// Center authentication is pending.
	/// </summary>
	private bool _waitingForGameCenterAuthentication;
	private bool _waitingForMessageSystem;
	
	/// <summary>
	/// Only ever incremented, on each Game Center authentication timeout.
	/// </summary>
	private int _timeoutsReceived;
	
	/// <summary>
	/// Holds the pause timestamp while paused and the pause length after resuming; every new wait
	/// resets it to zero.
	/// </summary>
	private float _outOfFocusTime;
	
	// Log Start Time
	private float _startTime;
	/// <summary>
	/// Set by LoadingFinished so that APP_START fires from Update together with stopping the
	/// indicator, not at the moment loading completes.
	/// </summary>
	private bool _shouldFireAppStartEvent;
	
	
	/// <summary>
	/// Achievement data loads only in the first session. The message load runs on the very first
	/// launch, or when this is the first session or the server check interval has expired;
	/// otherwise APP_START fires at once.
	/// </summary>
	public override void Start() {
		PolarBowlerUtils.PrintMessage("The player is aunthenticated " + Social.localUser.authenticated);
		
		if(HudControlsScreen.selectedControl == HudControlsScreen.ControlsScheme.SLIDE ) {
			// Slide control
			RegularGameplayManager.Singleton.IsAltControlActive = true;
		} else {
			// Tap control
			RegularGameplayManager.Singleton.IsAltControlActive = false;
		}
		
		_activityController = new ActivityIndicatorScreenController(gameObject);
		
		bool shouldLoadMessages = MessageListener.TimeIntervalForCheckingServerForMessagesExpired();
		bool isFullLoad = _firstSession || shouldLoadMessages;
		
		if( _firstSession) {

			AchievementManager.Instance.LoadAllAchievements();
			AchievementManager.Instance.LoadPlayerData();
			AchievementManager.Instance.SynchronizePlayerData();

			PolarBowlerUtils.PrintMessage("This is the first session");
			_firstSession = false;
			_gameCenterNeedsLoadingAnimation = true;
		} else {
			PlayMainMenuAudio();
		}
		
		// When the check interval has expired and the device is online, stored messages are
		// deleted before they are reloaded.
		if(shouldLoadMessages && PolarBowlerUtils.InternetConnectionAvailable()) {
			MessageListener.DeleteAllMessages();
		}
		
		if(!PlayerPrefs.HasKey("MusicVolume")) {
			BELVONIASoundManager.Instance.MusicVolume = 0.5f; 
			PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		}
		
		if(!PlayerPrefs.HasKey("GlobalVolume")) {
			BELVONIASoundManager.Instance.GeneralVolume = 0.5f;
			PlayerPrefs.SetFloat("GlobalVolume", 0.5f);
		}
		
		base.Start();
		
		DetectLanguage();
		_uiEnabled = true;
		CreateButtons();
		if(!_menuController) {
			// this especific scene is not by the menu manager
			Enter();
		}
		
		// The FirstAppLaunch key records that the app ran before; on the first launch
		// _firstTimeAppWasLaunched makes OnMessagesLoaded skip the Game Center check.
		if(!PlayerPrefs.HasKey("FirstAppLaunch")) {
			PlayerPrefs.SetString("FirstAppLaunch", "true");
			
			PolarBowlerUtils.PrintMessage("First application launch");
			
			_firstTimeAppWasLaunched = true;
			
			LoadMessages();
		} else {
			PlayerPrefs.SetString("FirstAppLaunch", "false");
			

			
			if(isFullLoad) {
				LoadMessages();
				
				isFullLoad = false; // We want to load the messages only once
			} else { // Otherwise, in LoadMessages, when the message system gets loaded, we call the event APP_START 
					// and if we have a server connection, check game center
				MessageListener.FireEvent( PBMessage.PBMessageEvent.APP_START );
			}
			
		}
		
		// The remove-ads banner is created only while no REMOVE_ADS key is stored; each button
		// handler destroys it.
		if( !PlayerPrefs.HasKey(Definitions.REMOVE_ADS)) {
			// Create banner to remove ADS
			removeAdsButton = (GameObject)Instantiate(removeAdsPrefab);
		}
	}
	
	
	public override void Update() {

		// Example: LoadMessages at Time.time 10 sets _startTime to 10; if loading finishes at 11
		// the indicator stops on the first frame after 14, and if it finishes at 16 it stops on
		// the next frame. Before any load _startTime is 0, so the block first runs after 4 s.
		if(_loadIngame && _startTime + _loadWaitTime < Time.time) {
			_loadIngame = false;
			
			_activityController.StopActivityIndicator(true);
			
			if(_shouldFireAppStartEvent) {
				MessageListener.FireEvent(PBMessage.PBMessageEvent.APP_START);
				
				_shouldFireAppStartEvent = false;
			}
			
			if(_firstLoadingFinished) {
				PlayMainMenuAudio();
				_firstLoadingFinished = false;
			}
		}
		
		if(_waitingForGameCenterAuthentication) {
			// A timeout cancels the wait, clears the button flag and re-arms _loadIngame so the
			// indicator gets stopped, then shows the connection error popup.
			if(CheckForTimeout(Definitions.GAME_CENTER_AUTHENTICATION_TIMEOUT, _gameCenterStartTime)) {
				_waitingForGameCenterAuthentication = false;
				_authenticatingFromButton = false;
				
				_timeoutsReceived++;
				
				// So user can interact with Main Menu
				_loadIngame = true;
				
				PolarBowlerUtils.PrintWarning("Game center authentication timeout!");
				
				ShowConnectionErrorPopUp();
			}
		} else if( _waitingForMessageSystem ) {
			// A message timeout continues exactly like a completed load, passing null as the
			// listener.
			if( CheckForTimeout( Definitions.MESSAGE_SYSTEM_TIMEOUT, _messageSystemStartTime ) ) {
				_waitingForMessageSystem = false;
				OnMessagesLoaded( null );
				PolarBowlerUtils.PrintWarning("Message System timeout! Main Menu waited more than " + Definitions.MESSAGE_SYSTEM_TIMEOUT + " seconds!");
			}
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Elapsed time minus the last pause since the wait began. Example: started at 5 s, paused at
	/// 20 s, resumed at 50 s (30 s out), now 80 s, so 80 - 5 - 30 = 45 s counts.
	/// </summary>
	private bool CheckForTimeout(float pMaxTime, float pStartTime) {
		return (Time.timeSinceLevelLoad - pStartTime - _outOfFocusTime) > pMaxTime;
	}
	
	private void ShowConnectionErrorPopUp() {
		// The hide handler destroys the popup's animation object.
		var popUp = new PBPopup("ConnectionErrorText", null);
		popUp.OnPopupHidden += OnPopupHidden;
		popUp.Show();
	}
	
	public void OnApplicationPause(bool pause) { 
		// Only the latest pause counts, because each resume overwrites the value with that one
		// pause's length.
		if(pause) {
			_outOfFocusTime = Time.timeSinceLevelLoad;
		} else {
			_outOfFocusTime = Time.timeSinceLevelLoad - _outOfFocusTime;
		}
		
		PolarBowlerUtils.PrintMessage("OnApplicationPause");
	}
	
	private void OnPopupHidden(PBPopup sender) {
		PolarBowlerUtils.PrintMessage("Finished hiding");
		
		Destroy(sender.PopupAnimation.gameObject);
	}
	
	// Connections with Message System
	private void LoadMessages() {
		// Resets the timeout clock. Online, it starts the server load; offline, it finishes at
		// once through OnMessagesLoaded if the first-session animation was requested. Offline with
		// no request, nothing starts and no wait flag changes.
		_messageSystemStartTime = Time.timeSinceLevelLoad;
		_outOfFocusTime = 0;
		_activityController.SetLoadingMessage(BELVONIALocalizer.LocalizeText(LOADING_TXT));
		
		if(PolarBowlerUtils.InternetConnectionAvailable()) {
			_startTime = Time.time;
			
			_activityController.StartActivityIndicator();
			
			Debug.LogWarning("Calling message listener...");
			// OnMessagesLoaded runs when the listener reports completion, or from Update with null
			// if MESSAGE_SYSTEM_TIMEOUT passes first.
			MessageListener.LoadAllMessages( OnMessagesLoaded );
			_waitingForMessageSystem = true;
		} else if(_gameCenterNeedsLoadingAnimation) { // If we didn't load the messages but the game requested the animation
			_startTime = Time.time;
			
			_activityController.StartActivityIndicator();
			
			_gameCenterNeedsLoadingAnimation = false; // Only the first time
			
			OnMessagesLoaded(null);
		}
	}
	
	private void PlayMainMenuAudio() {
		Debug.Log("Play main menu audio!");
		BELVONIASoundManager.Instance.PlaySFX( Definitions.MENU_IN );
		BELVONIASoundManager.Instance.BackgroundMusicAudioClip = menuMusic;
	}
	
	private void LoadingFinished() {
		// Re-arms _loadIngame so Update stops the indicator after the wait, and clears both waits
		// so no timeout fires later. APP_START is deferred to Update only when the achievements
		// button did not start the authentication.
		_loadIngame = true;
		
		// Cancel game center authentication workflow if it's waiting
		_waitingForGameCenterAuthentication = false;
		_waitingForMessageSystem = false;
		
		if( !_authenticatingFromButton ) {
			_shouldFireAppStartEvent = true;
		}
	}
	
	private void OnMessagesLoaded(MessageListener listener) {
		// Reached on completion or on timeout; the first launch skips the Game Center check and
		// finishes loading directly.
		_waitingForMessageSystem = false;
		
		MessageListener.CancelCallBack();
			
		if(!_firstTimeAppWasLaunched) {
			CheckGameCenterLogin();
		} else {
			LoadingFinished();
		}
	}
	
	
	// Connections with GameCenter
	private void AuthenticationComplete(bool result) {
		// Callback for AuthenticatePlayer from both the loading sequence and the achievements
		// button; the handlers use _authenticatingFromButton to tell these apart.
		if(result) {
			PolarBowlerUtils.PrintMessage("success");
			OnPlayerAuthenticated();
		} else {
			PolarBowlerUtils.PrintMessage("auth failed");
			PlayerAuthenticationFailed("authentication failed");	
		}
	}

	private void CheckGameCenterLogin() {
		PolarBowlerUtils.PrintMessage("Trying to log to Game Center");
		
		// A timed authentication starts only when the player is not already authenticated;
		// otherwise loading finishes at once.
		GameCenterWrapper gameCenterWrapper = GameCenterWrapperFactory.GetInstanceForCurrentDevice();
		
		if(!gameCenterWrapper.IsPlayerAuthenticated()) {
			_waitingForGameCenterAuthentication = true;
			_gameCenterStartTime = Time.timeSinceLevelLoad;
			_outOfFocusTime = 0;
			
			gameCenterWrapper.AuthenticatePlayer(AuthenticationComplete);
		} else {
			LoadingFinished();
		}
	}
	
	private void DetectLanguage() {
		// Detect system language and initialize BELVONIALocalizer to a supported language
		// by our game: Spanish or English
		
		string language = Application.systemLanguage.ToString();
		
		if(PolarBowlerUtils.IsLanguageSupported(language)) {
			BELVONIALocalizer.InitializeLocalization(language);
		} else {
			BELVONIALocalizer.InitializeLocalization("English");
		}
	}
	
	private void CreateButtons() {
		// Called once from Start; each handler receives the clicked button.
		playButton.OnClick                     += LoadRegularBowling;
		polarCaveButton.OnClick                += LoadMultiplayerMode;
		optionsButton.OnClick                  += LoadOptionsScreen;
		achievementButton.OnClick              += LoadAchievementsAndHighscoreScreen;
	}
	
	/// <summary>
	/// Starts a one-player game. It resets banner and drag state, hides messages and fires
	/// GAME_START. When the UI is enabled it creates one player, sets game type "sp" before the
	/// analytics event reads it, plays the outro and enables the scoreboard.
	/// </summary>
	private void LoadRegularBowling(  FPLUIAnimatedButton sender) {
		/*moving from main menu to score screen*/

		_authenticatingFromButton = false;
		
		BELVONIASoundManager.Instance.PlaySFX( Definitions.BUTTON_CLICK );
		BrandBoostManager.Singleton.HideBannerThisSession = false;
        BrandBoostManager.Singleton.StopDrag = false;
        AddSystemManager.Singleton.StopDrag = false;
        MessageListener.HideMessages();
		MessageListener.FireEvent( PBMessage.PBMessageEvent.GAME_START );

		// Destroy banner to remove ad
		if( removeAdsButton != null ) {
			// Destroy button and container
			Destroy( removeAdsButton );
		}
				
		if (_uiEnabled) {
			RegularGameplayManager.Singleton.CreatePlayer(1);
			GameObject profile = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);
			if(profile) {
				RegularCharacter character = profile.GetComponent<RegularCharacter>();
				character.bearReturn.Reset();
			}
			RegularGameplayManager.Singleton.GameType = "sp";
			AnalyticsTracking.Singleton.StartNewGameEvent(RegularGameplayManager.Singleton.GameType);
			PlayOutroScene();
			RegularGameplayManager.Singleton.IsSinglePlayer = true;
			RegularGameplayManager.Singleton.EnableScoreboard();

			// Move camera to current frame (if is not the first game)
			if(!RegularGameplayManager.Singleton.IsGameFirstTime) {
				ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0); //move to the last position
			} else if(TutorialManager.Singleton.CurrentPhase == TutorialManager.TUTORIAL_STEPS.PULL_BACK_STEP) {
				TutorialManager.Singleton.StartGestureAnimation();
			}
			// Cleared after the check above, so only the first game can start the tutorial
			// gesture.
			RegularGameplayManager.Singleton.IsGameFirstTime = false;
			ScoreboardManager.Singleton.DisablePlayerName();
           // When SinglePath.updatePath is set, the camera's SinglePath shows its HUD and adds a
           // point.
           if (SinglePath.updatePath) {
                GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().ShowHud = true;
                GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().AddNewPoint();
            }
		}
	}
	
	/// <summary>
	/// Follows the one-player path with two players and game type "mp", but without the tutorial
	/// gesture and with the player name shown.
	/// </summary>
	private void LoadMultiplayerMode( FPLUIAnimatedButton sender ) {
		/*moving from main menu to score screen*/

		// Report event Game Start
		_authenticatingFromButton = false;
		
		BELVONIASoundManager.Instance.PlaySFX( Definitions.BUTTON_CLICK );
		BrandBoostManager.Singleton.HideBannerThisSession = false;
		
		// Destroy banner to remove ad
		if( removeAdsButton != null ) {
			// Destroy button and container
			Destroy( removeAdsButton );
		}
		
		MessageListener.HideMessages();
		MessageListener.FireEvent( PBMessage.PBMessageEvent.GAME_START );
		
		if (_uiEnabled) {
			// A missing or lower TUTORIAL_STATE is raised to FISNISHED_STEP and saved, and the
			// tutorial manager is moved to that step and paused.
			if(!PlayerPrefs.HasKey(Definitions.TUTORIAL_STATE) || PlayerPrefs.GetInt(Definitions.TUTORIAL_STATE) < (int)TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP) {
				PlayerPrefs.SetInt(Definitions.TUTORIAL_STATE, (int)TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP);
				TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP;
				TutorialManager.Singleton.GamePaused = true;
			}
			
			RegularGameplayManager.Singleton.IsSinglePlayer = false;
			RegularGameplayManager.Singleton.CreatePlayer(2);
			RegularGameplayManager.Singleton.GameType = "mp";
			AnalyticsTracking.Singleton.StartNewGameEvent(RegularGameplayManager.Singleton.GameType);
			PlayOutroScene();
			RegularGameplayManager.Singleton.EnableScoreboard();

			// Move camera to current frame (if is not the first game)
			if(!RegularGameplayManager.Singleton.IsGameFirstTime) {
				ScoreboardManager.Singleton.GetComponent<ScrollManager>().MoveToCurrentFrame(0); //move to the last position
			}
			
			RegularGameplayManager.Singleton.IsGameFirstTime = false;
			ScoreboardManager.Singleton.EnablePlayerName();
           if (SinglePath.updatePath) {
                GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().ShowHud = true;
                GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<SinglePath>().AddNewPoint();
    
            }
		}
	}
		
	private void LoadOptionsScreen(  FPLUIAnimatedButton sender) {
		// Destroy banner to remove ad
		if( removeAdsButton != null ) {
			// Destroy button and container
			Destroy( removeAdsButton );
		}
		
		if (_uiEnabled) {
			BELVONIASoundManager.Instance.PlaySFX( Definitions.BUTTON_CLICK );
			// Options opens through the menu controller, which plays this screen's outro before
			// swapping.
			_menuController.Goto(MenuManager.Screens.OPTIONS);
		}
	}
	
	private void LoadAchievementsAndHighscoreScreen(FPLUIAnimatedButton sender) {
		// Destroy banner to remove ad
		if( removeAdsButton != null ) {
			// Destroy button and container
			Destroy( removeAdsButton );
		}
		
		if(_uiEnabled) {
			BELVONIASoundManager.Instance.PlaySFX( Definitions.BUTTON_CLICK );
			
			GameCenterWrapper gameCenterWrapper = GameCenterWrapperFactory.GetInstanceForCurrentDevice();
			
			// Game Center is used when online or when the wrapper needs no connection. An
			// authenticated player sees achievements at once; otherwise a timed authentication
			// starts with _authenticatingFromButton set, so OnPlayerAuthenticated opens the
			// achievements UI afterwards.
			if(PolarBowlerUtils.InternetConnectionAvailable() || !gameCenterWrapper.IsInternetConnectionRequired()) {
					Debug.LogWarning("authenticated?");
				if(gameCenterWrapper.IsPlayerAuthenticated()) {
					Debug.LogWarning("showing achievement ui...");
					gameCenterWrapper.ShowAchievementsUI();
				} else {
					// Start activity indicator
					_startTime = Time.time;
					_activityController.StartActivityIndicator();
					
					_waitingForGameCenterAuthentication = true;
					_gameCenterStartTime = Time.timeSinceLevelLoad;
					_outOfFocusTime = 0;
					
					_authenticatingFromButton = true;
					
					PolarBowlerUtils.PrintMessage("Authenticating player");
					
					gameCenterWrapper.AuthenticatePlayer(AuthenticationComplete);
				}
			} else {
				PolarBowlerUtils.PrintMessage("No Internet Connection. Cannot connect with GameCenter.");
				
				var popUp = new PBPopup("ConnectionErrorText", null);
				popUp.OnPopupHidden += OnNoInternetConnectionPopupHidden;
				popUp.Show();
			}
		}
	}
	
	private void OnNoInternetConnectionPopupHidden(PBPopup sender) {
		PolarBowlerUtils.PrintMessage("Finished hiding no Internet connection popup");
		
		// Destroys the animation object of the no-connection popup once it has hidden.
		Destroy(sender.PopupAnimation.gameObject);
	}
	
	private void PlayerAuthenticationFailed(string error) {
		
		// Loading continues only while the saved screen is still the main menu.
		if(MenuManager.saveScreen == MenuManager.Screens.MAIN_MENU) {
			LoadingFinished();
		}
		
		PolarBowlerUtils.PrintMessage("Error with authentication (canceled?): " + error);
		
		PBPopup popUp = null;
		
		// Popups appear only for attempts started from the button while on the main menu. Example:
		// the first failure shows TryAgainLaterText; the second shows LogInGCAppText and resets
		// the count to 0, so a third shows TryAgainLaterText again.
		if(_authenticatingFromButton) {
			_consecutiveAuthenticationFails++;
		
			if(MenuManager.saveScreen == MenuManager.Screens.MAIN_MENU) {
				if( _consecutiveAuthenticationFails >= 2 ) {
					popUp = new PBPopup("AuthenticationFailedText", "LogInGCAppText");
					
					_consecutiveAuthenticationFails = 0;
				} else {
					popUp = new PBPopup("AuthenticationFailedText", "TryAgainLaterText");
				}
				
				popUp.OnPopupHidden += OnPopupHidden;
				popUp.Show();
			}
		}
		
		// Both flags are cleared however the authentication was started.
		_authenticatingFromButton = false;
		_waitingForGameCenterAuthentication = false;
	}
	
	private void OnPlayerAuthenticated() {
		// Resumes loading only on the main menu, refreshes the player name text if that object
		// exists, and opens achievements when the button started the attempt.
		_consecutiveAuthenticationFails = 0; // The player has been authenticated, So we can reset the counter
		PolarBowlerUtils.PrintMessage("Player authenticated!");
		
		// Sync the player data (it will try to update the highest score as well)
		// AchievementManager will take care of not sending a non-top-bar-tournament highscore
		AchievementManager.Instance.SynchronizePlayerData();
		
		if(MenuManager.saveScreen == MenuManager.Screens.MAIN_MENU) {
			LoadingFinished();
		} else {
			PolarBowlerUtils.PrintMessage("not continuing the normal flow");
		}
		
		GameObject _profileText = GameObject.Find(Definitions.PLAYER_NAME_TEXT_OBJECT_NAME);
		if(_profileText) {
			BELVONIAText _text = _profileText.GetComponent<BELVONIAText>();
			_text.Text = PlayerAliasHelper.GetTrimmedPlayerAlias();
		}
		
		if(_authenticatingFromButton) {
			_authenticatingFromButton = false;
			
			GameCenterWrapperFactory.GetInstanceForCurrentDevice().ShowAchievementsUI();		
		}
		
		_waitingForGameCenterAuthentication = false;
	}
}
