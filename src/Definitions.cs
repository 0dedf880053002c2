/*
 * Gathers the game's shared lookup strings and tuning numbers in one class, so scripts read tags,
 * object and scene names, stored keys, event words, request parameter names, sound paths and
 * distributor settings from a single place. Each string must match its target text exactly, such
 * as a tag in the Unity tag list or an object's name in a scene. Most members are mutable static
 * fields. The const members are copied into each caller when it is compiled.
 */
using UnityEngine;

/// <summary>
/// Only static members are declared, so callers read everything through the class name and never
/// need an instance.
/// </summary>
public class Definitions {

	/// <summary>
	/// As a const, this version text is baked into every caller at compile time, so callers pick up
	/// a new value only after they are recompiled.
	/// </summary>
	public const string APP_VERSION = "1.2.1";
	
	/// <summary>
	/// Unlike a const, this flag can be changed at run time. The production and development name
	/// sets further down sit side by side, and nothing in this class chooses between them.
	/// </summary>
	public static bool PRODUCTION = true;
	public static string IOS_DISTRIBUTOR = "iTunesAppStore";
	public static string GOOGLE_PLAY_DISTRIBUTOR = "GooglePlay";
	public static string AMAZON_DISTRIBUTOR = "Amazon";
	public static string WT_DISTRIBUTOR = "WTGamesApp";
	/// <summary>
	/// Short analytics forms for the Android distributors above. No iOS counterpart is declared.
	/// </summary>
	public static string ANALYTICS_GOOGLE_PLAY_DISTRIBUTOR = "playstore";
	public static string ANALYTICS_AMAZON_DISTRIBUTOR = "amazon";
	public static string ANALYTICS_WT_DISTRIBUTOR = "wt";

	/// <summary>
	/// Static field initializers run in the order they are written, so this line must stay below
	/// GOOGLE_PLAY_DISTRIBUTOR; placed above it, the field would copy a still-null value.
	/// </summary>
	public static string CURRENT_ANDROID_DISTRIBUTOR = GOOGLE_PLAY_DISTRIBUTOR;

	/// <summary>
	/// Tag strings must exist in the Unity tag list. FindGameObjectWithTag returns null when no
	/// active object carries the tag, which is why FollowBall.Initialize checks the pin manager
	/// lookup before calling GetComponent on it.
	/// </summary>
	public static string LIMIT_COLLIDERS_TAG = "LimitCollider";
	public static string EDITOR_CAMERA_PATH_TAG = "EditorCameraPath";
	public static string ICE_BLOCK_TAG = "IceBlock";
	/// <summary>
	/// Holds the default name Unity gives a new scene's camera object, with a space, which differs
	/// from the built-in MainCamera tag.
	/// </summary>
	public static string MAIN_CAMERA = "Main Camera";
	public static string PLAYER_TAG = "Player";
	public static string PIN_TAG = "Pin";
	public static string BORDER_TAG = "Border";
	public static string GOLD_PIN_TAG = "GoldPin";
	public static string END_LANE_TAG = "EndLane";
	public static string WALL_TAG = "Wall";
	public static string CRATER_TAG = "Crater";
	public static string BOOST_TAG = "Boost";
	public static string SCORE_BOARD_MANAGER_TAG="ScoreboardManager";
	public static string SNOW_BALL_TAG = "SnowBall";
	public static string INFLATE_TAG = "Inflate";
	public static string BOOST_MANAGER_TAG = "BoostManager";
	public static string MULTIPLIER_MANAGER_TAG = "MultiplierManager";
	public static string REGULAR_GAMEPLAY_MANAGER_TAG = "RegularGameplayManager";
	public static string MENU_CONTROLLER_TAG = "MenuController";
	public static string HUD_EDITOR_ARCADE_TAG = "HudControlsEditorArcade";
	public static string PIN_MANAGER_TAG = "PinManager";
	public static string BUMPERS_COLLIDER_TAG = "Bumper";
	public static string BUMPERS_ANIMATION_TAG = "BumperAnimation";
	public static string GUTTERS_TAG = "Gutters";
	public static string TUTORIAL_MANAGER_TAG = "TutorialManager";
	public static string PIN_CHECK_COLLIDER_TAG = "PinCheckCollider";
	public static string PIN_COUNT_COLLIDER_TAG = "PinCountCollider";
	public static string ANALYTICS_TRACKING_TAG = "AnalyticsManager";
	public static string MESSAGE_LISTENER_TAG = "MessageListener";
	public static string PENGUIN_TAG = "PenguinTag";
	public static string START_OPAQUE_TAG = "StartOpaque";
	/// <summary>
	/// OpaqueScript.Start looks up its lane-end markers with this tag; when nothing carries it,
	/// that script never changes any colour.
	/// </summary>
	public static string END_LANE_REFERENCES = "EndLaneReferences";
	public static string SOUND_MANAGER_TAG = "SoundManager";
	public static string BRAND_BOOST_MANAGER = "BrandBoostManager";
	public static string AD_SYSTEM_MANAGER = "AdSystemManager";
	public static string INAPP_PURCHASES_MANAGER = "InAppPurchasesManager";

	public static string MAIN_MENU = "MAIN_MENU";
	public static string OPTIONS = "OPTIONS";
	public static string INGAME_REGULAR = "INGAME_REGULAR";
	public static string REMOVE_ADS = "RemoveAds";
	public static string DRAG_LAYER = "DragLayer";
	public static string ACTIVATE_DRAG_LAYER = "ActivateDragArea";
	public static string CHARACTER_RAMPS_COLLIDER = "ChacterRampCollider";

	/// <summary>
	/// Three distinct shot outcomes. Any code comparing results must use these exact strings.
	/// </summary>
	public static string STRIKE_SHOT_RESULT = "StrikeShotResult";
	public static string SPARE_SHOT_RESULT = "SpareShotResult";
	public static string REGULAR_SHOT_RESULT = "RegularShotResult";

	public static string TUTORIAL_STATE = "tutorialState";

	/// <summary>
	/// Message-system keys and statuses are const, so besides being fixed at compile time they can
	/// serve as switch case labels.
	/// </summary>
	public const string LAST_TIME_MESSAGES_WERE_RETRIEVED_FROM_SERVER = "LastTimeMessagesWereRetrievedFromServer";
	public const string LAST_SIMPLE_MESSAGE_DATE = "LastSimpleMessageDate";
	public const string LAST_RATE_MESSAGE_DATE = "LastRateMessageShownDate";
	public const string MESSAGE_SYSTEM_STATUS_SUCCESS = "Success";
	public const string MESSAGE_SYSTEM_STATUS_FAIL = "Fail";
	public const string MESSAGE_SYSTEM_STATUS_IDLE = "Idle";
	public const string MESSAGE_SYSTEM_STATUS_IN_PROGRESS = "InProgress";

	/// <summary>
	/// Both timeouts are 60; the one-day interval below is built from the same unit.
	/// </summary>
	public const float GAME_CENTER_AUTHENTICATION_TIMEOUT = 60f;
	public const float MESSAGE_SYSTEM_TIMEOUT = 60f;
	/// <summary>
	/// Evaluated at compile time: 60 × 60 × 24 = 86400.
	/// </summary>
	public const float TIME_INTERVAL_FOR_CHECKING_MESSAGES = 60f * 60f * 24f; // Number of seconds in a day
	public const string NEWEST_CREATED_DATE = "NewestCreatedDate";

	/// <summary>
	/// Keys for per-player progress counts and the gutter flag; renaming one orphans any value
	/// already stored under the old text.
	/// </summary>
	public const string COMPLETED_GAMES_KEY = "CompletedGames";
	public const string COLLECTED_CRATES_KEY = "CollectedCrates";
	public const string POPPED_BALLONS_KEY = "PoppedBalloons";
	public const string HAS_FALLEN_IN_GUTTER_KEY = "FellInGutter";

	/// <summary>
	/// Generic words kept apart from the tags above: BOOST here and BOOST_TAG both hold "Boost",
	/// yet changing one leaves the other untouched.
	/// </summary>
	public static string APPLICATION = "Application";
	public static string GAME_SESSION = "GameSession";
	public static string ITEM_DROP = "ItemDrop";
	public static string FIRST_LAUNCH = "FirstLaunch";
	public static string END = "End";
	public static string START = "Start";
	public static string GAME_STATS = "GameStats";
	public static string SETTING_STATS = "SettingStats";
	public static string ITEM_STATS = "ItemStats";
	public static string ITEM_PICKUP = "ItemPickup";
	public static string ITEM_USED = "ItemUsed";
	public static string ITEM_COLLECTED = "ItemCollected";
	public static string CRATE ="Crate";
	public static string BOOST = "Boost";
	public static string BUMPERS = "Bumpers";
	public static string ENABLE = "Enable";
	public static string DISABLE = "Disable";
	public static string ALT_CONTROLS = "AltControls";
	public static string ACHIEVEMENTS = "Achievements";
	public static string TUTORIAL = "Tutorial";

	/// <summary>
	/// Parameter names are case-sensitive as written: "language" and "platform" are lower case
	/// while "Distributor" starts with a capital.
	/// </summary>
	public static string OPERATING_SYSTEM = "osv";
	public static string DEVICE_MODEL = "model";
	public static string ANALYTICS_DISTRIBUTOR = "src";
	public static string MESSAGE_SYSTEM_LANGUAGE_PARAMETER = "language";
	public static string MESSAGE_SYSTEM_DISTRIBUTOR_PARAMETER = "Distributor";
	public static string MESSAGE_SYSTEM_PLATFORM_PARAMETER = "platform";
	public static string MESSAGE_SYSTEM_OS_PARAMETER = "osVersion";


//	Menu constants
	public static string PLAYER_NAME_TEXT_OBJECT_NAME = "player_name";
	/// <summary>
	/// Must equal the scene object's name character for character, including its spelling, or a
	/// lookup by name finds nothing.
	/// </summary>
	public static string STATIC_ENVIROMENT_NAME = "Static Enviroment";
	public static string PLAYER_NAME_LABEL = "CurrentPlayerNameLabel";

//	Audio Constants
	public static string BUMPER_DOWN = "sounds/sfx/sound_bumper_down";
	/// <summary>
	/// Paths carry no file extension and share the "sounds/sfx/" prefix; each must match an audio
	/// asset's location.
	/// </summary>
	public static string BUMPER_HIT_LEFT = "sounds/sfx/sound_bumper_hit_left";
	public static string BUMPER_HIT_RIGHT = "sounds/sfx/sound_bumper_hit_right";
	public static string BUMPER_UP = "sounds/sfx/sound_bumper_up";
	public static string SPARE_SHORTER = "sounds/sfx/sound_PB_Spare_shorter_V2";
	public static string STRIKE_SHORTER = "sounds/sfx/sound_PB_Strike_shorter_V2";
	public static string PINS_BIG_HIT = "sounds/sfx/sound_pins_big_hit";
	public static string PINS_MEDIUM_HIT = "sounds/sfx/sound_pins_medium_hit";
	public static string PINS_SINGLE_HIT = "sounds/sfx/sound_pins_single_hit_1";
	public static string POLAR_SLIDING = "sounds/sfx/sound_polar_sliding";
	public static string SLIDING_RELEASE = "sounds/sfx/sounds/sfx/sound_sling_release";
	public static string SPECIAL_BALLOON = "sounds/sfx/sound_special_balloon";
	public static string SPECIAL_HITBOX = "sounds/sfx/sound_special_hitbox";
	public static string SPECIAL_SNOWBALL = "sounds/sfx/sound_snowball_throw";
	public static string STRETCH_LOOP = "sounds/sfx/sound_stretch_loop";
	public static string BUTTON_CLICK = "sounds/sfx/sound_UI_button_click";
	public static string MENU_IN = "sounds/sfx/sound_UI_menu_in";
	public static string OPTION_IN = "sounds/sfx/sound_UI_option_Menu_in";
	public static string UNLOCK_BOX_TAP = "sounds/sfx/sound_unlock_box_tap_1";
	public static string UNLOCK_BOX_TAP_2 = "sounds/sfx/sound_unlock_box_tap_2";
	public static string SNOWBALL_HIT = "sounds/sfx/sounds_snowball_hit";
	public static string TOWEL = "sounds/sfx/sound_towel";
	public static string COUNT_UP = "sounds/sfx/sound_countup";
	public static string DRINK = "sounds/sfx/sound_sip_soda";
	public static string COIN = "sounds/sfx/sound_grab_coin";
	/// <summary>
	/// The in-game key points at the menu music file too, so both play the same music.
	/// </summary>
	public static string MUSIC_MENU = "sounds/sfx/music_PolarBowler_Menu_v2";
	public static string MUSIC_INGAME = "sounds/sfx/music_PolarBowler_Menu_v2";
	
//	Crater Rect percentages
	public static float CRATER_RECT_LEFT_OFFSET = 0.186f;
	/// <summary>
	/// Fractions rather than percentages: left 0.186 plus width 0.65 reaches 0.836, and top 0.09
	/// plus height 0.71 reaches 0.80, so both spans stay inside the 0–1 range.
	/// </summary>
	public static float CRATER_RECT_WIDTH_PROPORTION = 0.65f;
	public static float CRATER_RECT_TOP_COORDINATE = 0.09f;
	public static float CRATER_RECT_HEIGHT = 0.71f;
	
	/// <summary>
	/// Upper bound of 10 on the length of the player name.
	/// </summary>
	public static int PLAYER_NAME_MAX_CHARS = 10;
	
	/// <summary>
	/// Identifiers must match those registered with the platform leaderboard service. Android keeps
	/// two separate boards, while iOS has one.
	/// </summary>
	public static string IPHONE_LEADER_BOARD_ID = "all_time_polar_score";
	public static string ANDROID_BOWLING_SCORE_LEADERBOARD_ID = "BowlingScoreData";
	public static string ANDROID_POLAR_SCORE_LEADERBOARD_ID = "PolarScoreData";
	
	/// <summary>
	/// Scene names must match the scene asset names exactly.
	/// </summary>
	public static string MAIN_MENU_SCENE_NAME = "pb_main_menu_scene";
	public static string FIRST_FRAME_SCENE = "pb_10_pin_bowling_scene";
	public static string INGAME_SCENE_NAME = "InGame";

	public static string SHOW_ADS_BEFORE_FRAMES_SAVE_KEY = "showAdsBeforeFramesKey";
	/// <summary>
	/// A negative value, so it can never be confused with a count of zero or more frames stored
	/// under the key above.
	/// </summary>
	public static int NO_ADS_SHOULD_BE_SHOWN = -1;

	/// <summary>
	/// Const keys for launch, hold time and rating state.
	/// </summary>
	public const string FIRST_APPLICATION_LAUNCH = "FirstAppLaunch";
	public const string APPLICATION_ON_HOLD_TIME = "ApplicationOnHoldTime";
	public const string APPLICATION_RATED = "AppRated"; // the BOOL value is used as flag

	/// <summary>
	/// Each distributor set is a partner, site and game triple. Across all four Android sets the
	/// partner and site values are identical, and only the game name varies.
	/// </summary>
	public static string ANDROID_GOOGLE_PLAY_PARTNER_NAME = "wildtangent";
	public static string ANDROID_GOOGLE_PLAY_SITE_NAME = "pb1stframeandroid_v1";
	public static string ANDROID_GOOGLE_PLAY_GAME_NAME = "pb1stframeandroid_gp";

	public static string ANDROID_AMAZON_PARTNER_NAME = "wildtangent";
	public static string ANDROID_AMAZON_SITE_NAME = "pb1stframeandroid_v1";
	public static string ANDROID_AMAZON_GAME_NAME = "pb1stframeandroid_az";

	/// <summary>
	/// This set and the development set below hold the same three values.
	/// </summary>
	public static string ANDROID_WILD_TANGENT_PARTNER_NAME = "wildtangent";
	public static string ANDROID_WILD_TANGENT_SITE_NAME = "pb1stframeandroid_v1";
	public static string ANDROID_WILD_TANGENT_GAME_NAME = "pb1stframeandroid_test";
	
	public static string ANDROID_DEVELOPMENT_PARTNER_NAME = "wildtangent";
	public static string ANDROID_DEVELOPMENT_SITE_NAME = "pb1stframeandroid_v1";
	public static string ANDROID_DEVELOPMENT_GAME_NAME = "pb1stframeandroid_test";

	/// <summary>
	/// The iOS production and development sets differ only in the game name.
	/// </summary>
	public static string IPHONE_PRODUCTION_PARTNER_NAME = "wildtangent";
	public static string IPHONE_PRODUCTION_SITE_NAME = "pb1stframeios_v1";
	public static string IPHONE_PRODUCTION_GAME_NAME = "pb1stframeios";

	public static string IPHONE_DEVELOPMENT_PARTNER_NAME = "wildtangent";
	public static string IPHONE_DEVELOPMENT_SITE_NAME = "pb1stframeios_v1";
	public static string IPHONE_DEVELOPMENT_GAME_NAME = "pb1stframeios_dev";
	  
}
