using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds the menu manager prefab with one screen prefab for each value of MenuManager.Screens, and
/// the 2D prefabs that Resources.Load asks for. Screens lie on the UI layer in front of the UI
/// camera, one screen pixel to one texture pixel. Every widget a screen's fields name (buttons,
/// check boxes, sliders, sprites, texts, steering schemes) is a child named after its field, with
/// a blank sprite of plain size laid out on a grid from the top left, so no two overlap.
/// </summary>
public class MenuScreensBuilder
{
	private const float PX = BELVONIATexture.PIXEL_SIZE;
	private const int WIDGET_WIDTH = 180;
	private const int WIDGET_HEIGHT = 60;
	private const int COLUMNS = 5;

	private static readonly string[] BUTTON_LABELS = { "released", "press", "pressed", "disabled", "checked", "unchecked", "bumpers_on", "bumpers_off", "idle", "close", "init" };

	// The class and prefab name of the screen of each value of MenuManager.Screens, in enum order.
	private static readonly Type[] SCREEN_TYPES = {
		typeof(PolarBowlerMenuScreen), typeof(PolarBowlerMenuScreen), typeof(PolarBowlerMenuScreen), typeof(BoostSelectionScreen),
		typeof(HudControlsScreen), typeof(PauseMenuScreen), typeof(PolarBowlerMenuScreen), typeof(ControlsSelectionScreen),
		typeof(HudControlPinBowlingScreen), typeof(SingleScoreCardMenuScreen), typeof(MainMenuScreen), typeof(PolarBowlerMenuScreen),
		typeof(EpisodesMenuScreen), typeof(OptionsMenuScreen), typeof(AchievementsScreen), typeof(MultiplayerScorecardMenuScreen),
		typeof(CrateSelector), typeof(BearReturnScreen), typeof(PolarBowlerMenuScreen), typeof(PolarBowlerMenuScreen),
		typeof(PolarBowlerMenuScreen), typeof(SpareStrikeScreen), typeof(SpareStrikeScreen), typeof(ArcadeScoreCardMenuScreen),
		typeof(CutSceneScreen), typeof(MultiplayerWinnerScreen), typeof(OptionsMenuScreen), typeof(InfoMenuScreen),
		typeof(CrateSelector), typeof(InfoMenuScreen), typeof(PolarBowlerMenuScreen) };
	private static readonly string[] SCREEN_NAMES = {
		"pb_title_animation", "pb_env_select_animation", "pb_level_select_animation", "pb_boost_select_animation",
		"pb_ingame_animation", "pb_menu_pausemenu_animation", "pb_score_animation", "pb_control_selection_animation",
		"pb_ingame_regular_animation", "pb_single_scorecard_animation", "pb_main_menu_animation", "pb_polar_cave_animation",
		"pb_episodes_animation", "pb_options_animation", "pb_achievements_animation", "pb_multiplayer_scorecard_animation",
		"pb_crates_animation", "pb_return_animation", "pb_level_editor_animation", "pb_ingame_editor_animation",
		"pb_editor_pause_animation", "pb_strike_animation", "pb_spare_animation", "pb_arcade_scorecard_animation",
		"pb_cut_scene_animation", "pb_multiplayer_winner_animation", "pb_options_ingame_animation", "pb_info_animation",
		"pb_bonus_crate_animation", "pb_info_ingame_animation", "pb_game_center_animation" };

	// Lengths of the array fields of the screens (the boost buttons follow the regular boosts).
	private static readonly Dictionary<string, int> ARRAY_LENGTHS = new Dictionary<string, int> {
		{ "BoostButtons", 4 }, { "BoostAmount", 4 }, { "mainMenuLabels", 2 } };

	// Fixed places (pixels from the screen centre) of the in-game controls: along the bottom edge,
	// away from the middle of the screen where the sling is pulled.
	private static readonly Dictionary<string, Vector2> PLACES = new Dictionary<string, Vector2> {
		{ "HudControlPinBowlingScreen.slider", new Vector2(0f, -330f) }, { "HudControlPinBowlingScreen.tapControl", new Vector2(0f, -330f) },
		{ "HudControlPinBowlingScreen.tiltControl", new Vector2(0f, -330f) }, { "HudControlsScreen.slider", new Vector2(0f, -330f) },
		{ "HudControlsScreen.tapControl", new Vector2(0f, -330f) }, { "HudControlsScreen.tiltControl", new Vector2(0f, -330f) },
		{ "TapControl._steerLeftButton", new Vector2(-400f, 0f) }, { "TapControl.visualSteerLeft", new Vector2(-400f, 0f) },
		{ "TapControl.LeftSteerBtn", new Vector2(-400f, 0f) }, { "TapControl._steerRightButton", new Vector2(400f, 0f) },
		{ "TapControl.visualSteerRight", new Vector2(400f, 0f) }, { "TapControl.RightSteerBtn", new Vector2(400f, 0f) },
		{ "TapControl.powerUpButton", new Vector2(200f, 0f) }, { "Slider.powerUpButton", new Vector2(200f, 0f) },
		{ "Slider.boostButton", new Vector2(200f, 0f) }, { "TiltControl.powerUpButton", new Vector2(200f, 0f) },
		{ "Slider.logicBackground", Vector2.zero }, { "Slider.visualButton", Vector2.zero }, { "Slider.logicButton", Vector2.zero },
		{ "Slider.deadZone", Vector2.zero }, { "CrateSelector.CrateTap", Vector2.zero } };

	// Sizes in pixels of the sprites that are not of the widgets' size: the slide control's track
	// reaches as far as the knob may go, with a narrow dead zone in its middle.
	private static readonly Dictionary<string, Vector2> SIZES = new Dictionary<string, Vector2> {
		{ "Slider.logicBackground", new Vector2(360f, 60f) }, { "Slider.deadZone", new Vector2(30f, 60f) },
		{ "Slider.logicButton", new Vector2(60f, 60f) }, { "Slider.visualButton", new Vector2(60f, 60f) } };

	// Tuning panels of the controls screen: the keys, and each key's least, greatest and default value.
	private static readonly DebugPanel.PREF_KEY[][] PANEL_KEYS = {
		new DebugPanel.PREF_KEY[] { DebugPanel.PREF_KEY.GRAVITY, DebugPanel.PREF_KEY.JET_MAX_SPEED },
		new DebugPanel.PREF_KEY[] { DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_DISTANCE, DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_HEIGHT, DebugPanel.PREF_KEY.SLINGSHOT_CAMERA_FIELD_OF_VIEW },
		new DebugPanel.PREF_KEY[] { DebugPanel.PREF_KEY.REGULAR_CAMERA_DISTANCE, DebugPanel.PREF_KEY.REGULAR_CAMERA_HEIGHT, DebugPanel.PREF_KEY.REGULAR_CAMERA_FIELD_OF_VIEW } };
	private static readonly float[][] PANEL_VALUES = {
		new float[] { 5f, 20f, 10f, 60f, 120f, 80f },
		new float[] { 4f, 12f, 8f, 1f, 5f, 2.5f, 30f, 70f, 48f },
		new float[] { 10f, 30f, 20f, 1f, 5f, 2f, 30f, 70f, 48f } };

	private static int _slot;

	public static GameObject BuildMenuManager()
	{
		GameObject manager = Engine.NewPrefab("pb_menu_manager_pf");
		manager.tag = Definitions.MENU_CONTROLLER_TAG;
		MenuManager menu = manager.AddComponent<MenuManager>();
		menu._ingameMusic = Resources.Load(Definitions.MUSIC_INGAME) as AudioClip;
		menu.screens = new PolarBowlerMenuScreen[SCREEN_TYPES.Length];
		for (int i = 0; i < SCREEN_TYPES.Length; i++)
		{
			menu.screens[i] = BuildScreen(SCREEN_TYPES[i], SCREEN_NAMES[i]);
		}
		return manager;
	}

	/// <summary>
	/// The rate prompt a rate message shows: the rate button first, then the later button.
	/// </summary>
	public static BELVONIAAnimatedSprite RatePromptPrefab()
	{
		GameObject prompt = UIPrefab("pb_rate_message");
		Text("message", prompt.transform, 0f, 100f);
		Widget(typeof(FPLUIButton), "rate_button", prompt.transform, -100f, -100f);
		Widget(typeof(FPLUIButton), "later_button", prompt.transform, 100f, -100f);
		return Timeline(prompt, "show", "idle", "hide");
	}

	/// <summary>
	/// The prefabs the code loads by path: the popup and the new-version notification.
	/// </summary>
	public static void RegisterPrefabs()
	{
		GameObject popup = UIPrefab("pb_popup");
		Timeline(popup, "show", "idle", "hide");
		popup.AddComponent<FPLUIPopup>();
		Text("title", popup.transform, 0f, 100f);
		Text("message", popup.transform, 0f, 0f);
		Widget(typeof(FPLUIButton), "close_button", popup.transform, 0f, -100f);
		Engine.RegisterPrefab("prefabs/popups/pb_popup", popup);

		GameObject notification = UIPrefab("pb_update_notification");
		Text("message", notification.transform, 0f, 0f);
		Widget(typeof(FPLUIButton), "update_button", notification.transform, 0f, -100f);
		Engine.RegisterPrefab("prefabs/message_system/pb_update_notification", notification);
	}

	private static PolarBowlerMenuScreen BuildScreen(Type type, string name)
	{
		GameObject root = UIPrefab(name);
		PolarBowlerMenuScreen screen = (PolarBowlerMenuScreen)root.AddComponent(type);
		_slot = 0;
		Fill(screen, root.transform);

		MainMenuScreen mainMenu = screen as MainMenuScreen;
		if (mainMenu)
		{
			GameObject indicator = FirstSceneBuilder.Node("activity_indicator", root.transform, Vector3.zero);
			indicator.layer = root.layer;
			Text("loading_text", indicator.transform, 0f, 0f);
			mainMenu.menuMusic = Resources.Load(Definitions.MUSIC_MENU) as AudioClip;
			mainMenu.removeAdsPrefab = UIPrefab("remove_ads_banner");
			Widget(typeof(FPLUIButton), "remove_ads_button", mainMenu.removeAdsPrefab.transform, 400f, -330f);
		}
		HudControlsScreen hud = screen as HudControlsScreen;
		if (hud)
		{
			// The bumper button raises and lowers the bumpers during a game.
			FPLUIButton bumperButton = (FPLUIButton)Widget(typeof(FPLUIButton), "bumperButton", root.transform, NextPlace());
			hud.bumperButton = bumperButton.gameObject;
			BumperManager bumpers = bumperButton.gameObject.AddComponent<BumperManager>();
			bumpers.bumperButton = bumperButton;
			_slot = COLUMNS;
			Fill(bumpers, root.transform);
			// The schemes' power buttons fire the chosen boost in the regular game too.
			foreach (ControlScheme scheme in new ControlScheme[] { hud.slider, hud.tapControl, hud.tiltControl })
			{
				scheme.tapTriggerMechanic = true;
			}
			// The sponsored crate's banner, which hides itself while no campaign runs.
			NewPart(typeof(FreeCrateBanner), "free_crate_banner", root.transform, "");
		}
		OptionsMenuScreen options = screen as OptionsMenuScreen;
		if (options)
		{
			// The choice between tap and slide steering.
			NewPart(typeof(ControlsManager), "controls_manager", root.transform, "");
			// The in-game options have no controls button: the controls screen returns to the main menu.
			if (name == SCREEN_NAMES[(int)MenuManager.Screens.OPTIONS_INGAME])
			{
				UnityEngine.Object.DestroyImmediate(options.controlsButton.gameObject);
			}
		}
		CutSceneScreen cutScene = screen as CutSceneScreen;
		if (cutScene)
		{
			cutScene.animationsName = FirstSceneBuilder.CUT_SCENE_CLIPS;
			cutScene.waitTimes = new float[] { 2f, 2f, 2f, 2f, 2f };
			GameObject bear = Model("cut_scene_bear", root.transform);
			cutScene.animations = new Animation[] { FirstSceneBuilder.AddClips(bear, 2f, FirstSceneBuilder.CUT_SCENE_CLIPS) };
			cutScene.bearRenderer = bear.renderer;
			cutScene.player1Texture = new Texture2D(64, 64);
			cutScene.player2Texture = new Texture2D(64, 64);
			cutScene.bearBottle = Model("bear_bottle", root.transform);
			cutScene.penguinBottle = Model("penguin_bottle", root.transform);
		}
		BearReturnScreen bearReturn = screen as BearReturnScreen;
		if (bearReturn)
		{
			// The screen's own score strip: ten cells under "Scores".
			GameObject scores = UIChild("Scores", root.transform, -400f, -200f);
			bearReturn.scoreboard = scores;
			for (int i = 0; i < 10; i++)
			{
				FrameScoreManager cell = FrameCell("frame_" + (i + 1), scores.transform, i < 9 ? 2 : 3);
				cell.transform.localPosition = ScreenPoint(i * 90f, 0f);
				bearReturn._scoreManager.Add(cell);
			}
			bearReturn.NormalBowlingFrameScorePrefab = FrameCell("return_frame_cell", null, 2).gameObject;
			bearReturn.LastBowlingFrameScorePrefab = FrameCell("return_last_frame_cell", null, 3).gameObject;
		}
		CrateSelector crates = screen as CrateSelector;
		if (crates)
		{
			Timeline(root, "idle", "close");
			crates.cratePrefab = CratePrefab();
			crates.endAnimationPoint = FirstSceneBuilder.Node("end_animation_point", root.transform, ScreenPoint(0f, 200f));
			crates.textPanelContainer = Model("text_panel", root.transform).renderer;
			GameObject camera = FirstSceneBuilder.Node("crate_camera", root.transform, new Vector3(0f, -50f, -10f));
			camera.tag = "CraterCamera";
			camera.AddComponent<Camera>().cullingMask = 0;
		}
		MultiplayerScorecardMenuScreen multiplayerScores = screen as MultiplayerScorecardMenuScreen;
		if (multiplayerScores)
		{
			// The scores count up once the screen's timeline is past its intro.
			Timeline(root, "intro_ended", "close");
			multiplayerScores.ScoreCamera = ScoreCamera(root.transform);
			multiplayerScores.playerWin = Model("player_win", root.transform);
			// The second player's name is the localizer's key, translated when the screen wakes.
			multiplayerScores.player2Name.Text = "Player2Text";
		}
		MultiplayerWinnerScreen winner = screen as MultiplayerWinnerScreen;
		if (winner)
		{
			winner.ScoreCamera = ScoreCamera(root.transform);
		}
		ControlsSelectionScreen controls = screen as ControlsSelectionScreen;
		if (controls)
		{
			controls.panels = new DebugPanel[PANEL_KEYS.Length];
			for (int i = 0; i < PANEL_KEYS.Length; i++)
			{
				controls.panels[i] = TuningPanel("panel_" + i, PANEL_KEYS[i], PANEL_VALUES[i]);
			}
		}
		return screen;
	}

	/// <summary>
	/// Gives each empty public field of the component that holds a widget, a steering scheme or the
	/// bumpers' switch a new child named after the field (arrays get ARRAY_LENGTHS entries).
	/// </summary>
	private static void Fill(Component owner, Transform parent)
	{
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (field.GetValue(owner) != null)
			{
				continue;
			}
			string key = owner.GetType().Name + "." + field.Name;
			if (type.IsArray && IsWidget(type.GetElementType()))
			{
				Array items = Array.CreateInstance(type.GetElementType(), ArrayLength(field.Name));
				for (int i = 0; i < items.Length; i++)
				{
					items.SetValue(NewPart(type.GetElementType(), field.Name + "_" + i, parent, key), i);
				}
				field.SetValue(owner, items);
			}
			else if (type == typeof(List<BELVONIAText>))
			{
				List<BELVONIAText> items = new List<BELVONIAText>();
				for (int i = 0; i < ArrayLength(field.Name); i++)
				{
					items.Add((BELVONIAText)NewPart(typeof(BELVONIAText), field.Name + "_" + i, parent, key));
				}
				field.SetValue(owner, items);
			}
			else if (IsWidget(type))
			{
				field.SetValue(owner, NewPart(type, field.Name, parent, key));
			}
		}
		// A switch's check boxes make one group.
		FieldInfo group = owner.GetType().GetField("checkBoxController");
		if (group != null)
		{
			FPLUICheckBoxGroup boxes = owner.gameObject.AddComponent<FPLUICheckBoxGroup>();
			foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(FPLUICheckBox))
				{
					boxes._checkBoxes.Add((FPLUICheckBox)field.GetValue(owner));
				}
			}
			group.SetValue(owner, boxes);
		}
	}

	private static bool IsWidget(Type type)
	{
		return typeof(FPLUIComponent).IsAssignableFrom(type) || typeof(BELVONIAAnimatedObject).IsAssignableFrom(type) || type == typeof(BELVONIAText) ||
			typeof(ControlScheme).IsAssignableFrom(type) || type == typeof(BumperManager);
	}

	private static bool IsHolder(Type type)
	{
		return typeof(ControlScheme).IsAssignableFrom(type) || type == typeof(BumperManager) || type == typeof(ControlsManager) ||
			type == typeof(FreeCrateBanner);
	}

	private static int ArrayLength(string fieldName)
	{
		int length;
		return ARRAY_LENGTHS.TryGetValue(fieldName, out length) ? length : 1;
	}

	private static Component NewPart(Type type, string name, Transform parent, string key)
	{
		// Widgets take the next place on the grid; holders stay on their parent's place, so that
		// their widgets take the grid's places too.
		Vector2 place;
		if (!PLACES.TryGetValue(key, out place))
		{
			place = IsHolder(type) ? Vector2.zero : NextPlace();
		}
		if (type == typeof(BELVONIAText))
		{
			return Text(name, parent, place.x, place.y);
		}
		if (type == typeof(BELVONIASprite))
		{
			Vector2 size;
			if (!SIZES.TryGetValue(key, out size))
			{
				size = new Vector2(WIDGET_WIDTH, WIDGET_HEIGHT);
			}
			return Sprite(UIChild(name, parent, place.x, place.y), (int)size.x, (int)size.y);
		}
		if (type == typeof(BELVONIAAnimatedSprite))
		{
			return Timeline(UIChild(name, parent, place.x, place.y), BUTTON_LABELS);
		}
		if (type == typeof(FPLUISlider))
		{
			GameObject slider = UIChild(name, parent, place.x, place.y);
			Timeline(slider, BUTTON_LABELS);
			Sprite(UIChild("hit_area", slider.transform, 0f, 0f), WIDGET_WIDTH, WIDGET_HEIGHT);
			Sprite(UIChild("scroll_sprite", slider.transform, 0f, 0f), 20, 20);
			return slider.AddComponent<FPLUISlider>();
		}
		if (typeof(FPLUIComponent).IsAssignableFrom(type))
		{
			return Widget(type, name, parent, place);
		}
		// A scheme or a switch: a holder whose own widgets are laid out around it.
		GameObject holder = UIChild(name, parent, place.x, place.y);
		Component part = holder.AddComponent(type);
		Fill(part, holder.transform);
		return part;
	}

	private static Vector2 NextPlace()
	{
		Vector2 place = new Vector2(-400f + (_slot % COLUMNS) * 200f, 300f - (_slot / COLUMNS) * 80f);
		_slot++;
		return place;
	}

	// ---- widgets ----

	/// <summary>
	/// A tappable widget: a blank sprite with a timeline of the widget labels and a "hit_area" child.
	/// </summary>
	public static FPLUIComponent Widget(Type type, string name, Transform parent, Vector2 place)
	{
		return Widget(type, name, parent, place.x, place.y);
	}

	public static FPLUIComponent Widget(Type type, string name, Transform parent, float x, float y)
	{
		GameObject widget = UIChild(name, parent, x, y);
		Sprite(widget, WIDGET_WIDTH, WIDGET_HEIGHT);
		Timeline(widget, BUTTON_LABELS);
		Sprite(UIChild("hit_area", widget.transform, 0f, 0f), WIDGET_WIDTH, WIDGET_HEIGHT);
		// The boost buttons show their boost on a timeline named "sprite".
		Timeline(UIChild("sprite", widget.transform, 0f, 0f), FirstSceneBuilder.BOOST_LABELS);
		Text(name + "_label", widget.transform, 0f, 0f).Text = name;
		return (FPLUIComponent)widget.AddComponent(type);
	}

	public static BELVONIAText Text(string name, Transform parent, float x, float y)
	{
		GameObject go = UIChild(name, parent, x, y);
		BELVONIAText text = go.AddComponent<BELVONIAText>();
		text.fontTextAsset = Resources.Load("Fonts/plain_font") as TextAsset;
		text.Text = "";
		go.AddComponent<TextScroller>();
		return text;
	}

	public static BELVONIASprite Sprite(GameObject go, int width, int height)
	{
		go.layer = LayerMask.NameToLayer("UI");
		Material material = new Material(Shader.Find("tk2d/BlendVertexColor"));
		material.name = go.name;
		material.mainTexture = new Texture2D(width, height);
		BELVONIASprite sprite = go.AddComponent<BELVONIASprite>();
		sprite.Texture = BELVONIATexture.GetTextureFromMaterial(material);
		return sprite;
	}

	private static BELVONIAAnimatedSprite Timeline(GameObject go, params string[] labels)
	{
		BELVONIAAnimatedSprite timeline = go.AddComponent<BELVONIAAnimatedSprite>();
		for (int i = 0; i < labels.Length; i++)
		{
			timeline.AddLabel(labels[i], i + 1, BELVONIAAnimatedSprite.LabelEndAction.Stop);
		}
		return timeline;
	}

	/// <summary>
	/// A frame cell of a score strip: the frame's number, a text for each shot and one for the total.
	/// </summary>
	public static FrameScoreManager FrameCell(string name, Transform parent, int shots)
	{
		GameObject cell = parent ? UIChild(name, parent, 0f, 0f) : UIPrefab(name);
		FrameScoreManager frame = cell.AddComponent<FrameScoreManager>();
		frame.frameNumber = Text("frame_number", cell.transform, 0f, 30f);
		frame._shotScoreManager = new SingleShotScoreManager[shots];
		for (int i = 0; i <= shots; i++)
		{
			BELVONIAText text = Text(i < shots ? "shot_" + i : "total", cell.transform, i < shots ? -40f + i * 40f : 0f, i < shots ? 0f : -30f);
			SingleShotScoreManager score = text.gameObject.AddComponent<SingleShotScoreManager>();
			score.scoreText = text;
			if (i < shots)
			{
				frame._shotScoreManager[i] = score;
			}
			else
			{
				frame._totalShotScoreManager = score;
			}
		}
		return frame;
	}

	/// <summary>
	/// A tuning panel prefab, which the controls screen shows one at a time: a slider and a value
	/// label for each key.
	/// </summary>
	private static DebugPanel TuningPanel(string name, DebugPanel.PREF_KEY[] keys, float[] values)
	{
		GameObject holder = UIPrefab(name);
		DebugPanel panel = holder.AddComponent<DebugPanel>();
		panel.keys = keys;
		panel.sliders = new FPLUISlider[keys.Length];
		panel.valueLabels = new BELVONIAText[keys.Length];
		panel.minValues = new float[keys.Length];
		panel.maxValues = new float[keys.Length];
		panel.defaultValues = new float[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			PLACES[name + "." + keys[i]] = new Vector2(0f, 140f - i * 80f);
			panel.sliders[i] = (FPLUISlider)NewPart(typeof(FPLUISlider), keys[i] + "_slider", holder.transform, name + "." + keys[i]);
			panel.valueLabels[i] = Text(keys[i] + "_value", holder.transform, 250f, 140f - i * 80f);
			panel.minValues[i] = values[i * 3];
			panel.maxValues[i] = values[i * 3 + 1];
			panel.defaultValues[i] = values[i * 3 + 2];
		}
		return panel;
	}

	/// <summary>
	/// The crate the crate screen breaks open: three tap clips, the break effect and the prize.
	/// </summary>
	private static GameObject CratePrefab()
	{
		GameObject prefab = Engine.NewPrefab("crate");
		Crate crate = prefab.AddComponent<Crate>();
		crate.craterAnimation = FirstSceneBuilder.AddClips(prefab, 0.5f, "1Tap_anim", "2Tap_anim", "3Tap_anim");
		crate.destroyEffect = Model("destroy_effect", prefab.transform);
		crate.prizeContainer = FirstSceneBuilder.Node("prize_container", prefab.transform, Vector3.zero).transform;
		crate.prizeAnimation = Model("prize", crate.prizeContainer).renderer;
		return prefab;
	}

	private static Camera ScoreCamera(Transform parent)
	{
		GameObject camera = FirstSceneBuilder.Node("score_camera", parent, new Vector3(0f, 0f, -10f));
		Camera scoreCamera = camera.AddComponent<Camera>();
		scoreCamera.cullingMask = 0;
		scoreCamera.enabled = false;
		return scoreCamera;
	}

	private static GameObject Model(string name, Transform parent)
	{
		GameObject model = FirstSceneBuilder.Node(name, parent, Vector3.zero);
		model.AddComponent<MeshFilter>();
		model.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return model;
	}

	/// <summary>
	/// A screen point, in pixels from the centre, on the plane the UI camera looks at.
	/// </summary>
	public static Vector3 ScreenPoint(float x, float y)
	{
		return new Vector3(x * PX, y * PX, 0f);
	}

	private static GameObject UIPrefab(string name)
	{
		GameObject prefab = Engine.NewPrefab(name);
		prefab.layer = LayerMask.NameToLayer("UI");
		return prefab;
	}

	public static GameObject UIChild(string name, Transform parent, float x, float y)
	{
		GameObject child = FirstSceneBuilder.Node(name, parent, ScreenPoint(x, y));
		child.layer = LayerMask.NameToLayer("UI");
		return child;
	}
}
