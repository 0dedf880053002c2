/*
 * Keeps one menu screen alive at a time across scene loads, switching by instantiating prefabs
 * from screens indexed by the Screens value. Other code requests a screen through Goto or by
 * setting the static saveScreen, which Update compares with the current id each frame. A switch
 * plays the current screen's outro and waits in Update until it ends. Then it exits that screen,
 * enters the new one and waits for its intro before calling EnterIdleMode. Start also restores
 * control tuning from PlayerPrefs.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {
	/// <summary>
	/// Compared with the current screen's object name to decide whether Goto plays an outro.
	/// </summary>
	const string MAIN_MENU_SCREEN = "pb_main_menu_animation";   // (Animator name) Avoids GarbageCollection by string comparison.
	const string PAUSE_SCREEN     = "pb_menu_pausemenu_animation";   // (Animator name) Avoids GarbageCollection by string comparison.

	/// <summary>
	/// Prefabs indexed by (int)Screens, so their order must follow the enum.
	/// </summary>
	public PolarBowlerMenuScreen[] screens;
	private Screens                _currentScreenId = Screens.MAIN_MENU;

	public static Ingames currentIngame = Ingames.REGULAR;
	
	/// <summary>
	/// Static requested screen; assigning it elsewhere makes Update call Goto on the next frame
	/// that is not loading a level.
	/// </summary>
	public static Screens saveScreen = Screens.MAIN_MENU;

	// Level editor
	public static GameObject selectedLevelPrefab;
	public static GameObject selectedLevelInstance;
	
	// Scene-to-Scene management
	private static bool    _waitingForOutroSceneToFinish;	
	/// <summary>
	/// Static transition state for Update: an outro that must end before
	/// _sceneIdWaitingForOutroSceneToFinish enters, and an intro that must end before idle mode.
	/// </summary>
	private static bool    _waitingForIntroSceneToFinish;
	private static Screens _sceneIdWaitingForOutroSceneToFinish;
	
	private bool _gamePaused = false;
	public bool GamePaused {
		get { return _gamePaused; }
		set { _gamePaused = value; }
	}
	
	private PolarBowlerMenuScreen _currentScreen;
	public AudioClip _ingameMusic;

	// Use this for initialization
	void Start () {
		currentIngame = Ingames.REGULAR;
		// Keeps this manager, and with it the current screen reference, across scene loads.
		DontDestroyOnLoad(gameObject);
		
		LoadPrefs();
	}
	
	/// <summary>
	/// Each tuning value or the control scheme is overwritten only when its key exists, so missing
	/// keys keep the static defaults.
	/// </summary>
	void LoadPrefs() {
		if( PlayerPrefs.HasKey(PlayerPrefsKeys.SLIDE_STEER_POWER_KEY) ) {
			Slider.SLIDE_STEER_POWER = PlayerPrefs.GetFloat(PlayerPrefsKeys.SLIDE_STEER_POWER_KEY);
		}
		
		if( PlayerPrefs.HasKey(PlayerPrefsKeys.TAP_STEER_POWER_KEY) ) {
			TapControl.TAP_STEER_POWER = PlayerPrefs.GetFloat(PlayerPrefsKeys.TAP_STEER_POWER_KEY);
		}
		
		if( PlayerPrefs.HasKey(PlayerPrefsKeys.TILT_STEER_POWER_KEY) ) {
			TiltControl.TILT_STEER_POWER = PlayerPrefs.GetFloat(PlayerPrefsKeys.TILT_STEER_POWER_KEY);
		}
		
		if( PlayerPrefs.HasKey(PlayerPrefsKeys.SELECTED_CONTROL_KEY) ) {
			HudControlsScreen.selectedControl = (HudControlsScreen.ControlsScheme)PlayerPrefs.GetInt(PlayerPrefsKeys.SELECTED_CONTROL_KEY);
		}
	}
	
	void Update () {
		// Do not perform any operations while the game is loading
		if(!Application.isLoadingLevel) {
			// Check if we need to change the current screen
			if(_currentScreenId != saveScreen) {
				// A pending request starts a switch here. With no request, outro and intro
				// completion are polled. With no current screen, the requested one is entered.
				Goto(saveScreen);
			} else if(_currentScreen != null) {
				// Check for transition operations (entering screen VS leaving screen)
				if(_waitingForOutroSceneToFinish && _currentScreen.OutroSceneEnded()) {
					_waitingForOutroSceneToFinish = false;
					_currentScreen.Exit();
					EnterScene(_sceneIdWaitingForOutroSceneToFinish);
				} else if(_waitingForIntroSceneToFinish && _currentScreen.IntroSceneEnded()) {
					_waitingForIntroSceneToFinish = false;
					_currentScreen.EnterIdleMode();
				}
			} else {
				Goto(saveScreen);
			}
		}
	}
	
	private void EnterScene(Screens screenId) {
		// Enters the new screen and marks its intro as pending; the enum name is compared with
		// Definitions strings to pick the options sound or the in-game music.
		_currentScreen                 = (PolarBowlerMenuScreen) Instantiate(screens[(int)screenId]);
		_currentScreen.MenuController  = this;
		_currentScreen.Enter();
		_waitingForIntroSceneToFinish  = true;	

		if(screenId.ToString() == Definitions.OPTIONS) {
			BELVONIASoundManager.Instance.PlaySFX( Definitions.OPTION_IN );
		} else if(screenId.ToString() == Definitions.INGAME_REGULAR) {
			BELVONIASoundManager.Instance.BackgroundMusicAudioClip = _ingameMusic;
		}

	}
	
	public void Goto(Screens pGotoScreen) {		
		// Both ids are set first so Update does not call Goto again for this request. Every
		// Screens value is listed, so any request reaches this branch.
		saveScreen = pGotoScreen;	
		_currentScreenId = saveScreen;		
		switch(pGotoScreen) {
		case Screens.TITLE:
		case Screens.ENV_SELECT:
		case Screens.LEVEL_SELECT:
		case Screens.BOOST_SELECT:
		case Screens.INGAME:
		case Screens.PAUSE:
		case Screens.SCORE:
		case Screens.CONTROL_SELECTION:					
		case Screens.INGAME_REGULAR:
		case Screens.SINGLE_SCORECARD:
		case Screens.MAIN_MENU:
		case Screens.POLAR_CAVE:
		case Screens.EPISODES:
		case Screens.OPTIONS:
		case Screens.ACHIEVEMENTS:
		case Screens.MULTIPLAYER_SCORECARD:
		case Screens.CRATES_SCREEN:
        case Screens.RETURN_SCREEN:
		case Screens.LEVEL_EDITOR_SCREEN:
		case Screens.INGAME_EDITOR_SCREEN:
		case Screens.EDITOR_PAUSE_SCREEN:
		case Screens.STRIKE_SCREEN:
		case Screens.SPARE_SCREEN:
		case Screens.ARCADE_SCORECARD_SCREEN:
        case Screens.CUT_SCENE_SCREEN:
		case Screens.MULTIPLAYEER_WINNER_SCREEN:
		case Screens.OPTIONS_INGAME:
		case Screens.INFO_SCREEN:
		case Screens.BONUS_CRATE_SCREEN:
		case Screens.INFO_INGAME_SCREEN:
		case Screens.GAME_CENTER_SCREEN:
			if(_currentScreen != null) {
				// Since the main menu and pause names differ, the outro is skipped only when
				// leaving the main menu for INGAME_REGULAR.
				if( !_currentScreen.name.Equals(MAIN_MENU_SCREEN)
					|| ((_currentScreen.name.Equals(MAIN_MENU_SCREEN)) && 
								(pGotoScreen != Screens.INGAME_REGULAR))
					|| ((_currentScreen.name.Equals(PAUSE_SCREEN)) && 
								(pGotoScreen != Screens.OPTIONS))) {
					_currentScreen.PlayOutroScene();
				}
				
				// If the outro has already ended, the switch happens now; otherwise Update exits
				// and enters once OutroSceneEnded returns true.
				if(_currentScreen.OutroSceneEnded()) {
					_currentScreen.Exit();
					EnterScene(pGotoScreen);
				} else {
					_waitingForOutroSceneToFinish         = true;
					_sceneIdWaitingForOutroSceneToFinish  = pGotoScreen;
				}
			} else {
				EnterScene (pGotoScreen);
			}		
			break;
		}
	}
	
	public static void SetVisible(GameObject pObject, bool pVisible) {
		// Toggles every Renderer on the object and its children; a null object is ignored.
		if(pObject) {
			Renderer[] renderers = pObject.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers) {
				renderer.enabled = pVisible;
			}
		}
	}
	
	// Enums
	public enum Screens	{
		/// <summary>
		/// Values index the screens array, so inserting or reordering members changes which prefab
		/// each one loads.
		/// </summary>
		TITLE,
		ENV_SELECT,
		LEVEL_SELECT,
		BOOST_SELECT,
		INGAME,
		PAUSE,
		SCORE,
		CONTROL_SELECTION,
		INGAME_REGULAR,
		SINGLE_SCORECARD,
		MAIN_MENU,
		POLAR_CAVE,
		EPISODES,
		OPTIONS,
		ACHIEVEMENTS,
		MULTIPLAYER_SCORECARD,
		CRATES_SCREEN,
        RETURN_SCREEN,
		LEVEL_EDITOR_SCREEN,
		INGAME_EDITOR_SCREEN,
		EDITOR_PAUSE_SCREEN,
		STRIKE_SCREEN,
		SPARE_SCREEN,
		ARCADE_SCORECARD_SCREEN,
        CUT_SCENE_SCREEN,
		MULTIPLAYEER_WINNER_SCREEN,
		OPTIONS_INGAME,
		INFO_SCREEN,
		BONUS_CRATE_SCREEN,
		INFO_INGAME_SCREEN,
		GAME_CENTER_SCREEN
	}
	
	// Enums
	public enum Ingames {
		REGULAR,
		ARCADE,
	}
}
