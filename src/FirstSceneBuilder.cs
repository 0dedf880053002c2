using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds in code the first scene (Definitions.FIRST_FRAME_SCENE) with its prefabs, as the editor
/// would have saved them: the managers the code finds by tag, the lane along +z with its walls,
/// gutters, bumpers, triggers and drag areas, the rack of pins, the bowler with its rig, the two
/// cameras, the crate spots and the boost and multiplier prizes. The menu screens come from
/// MenuScreensBuilder. Art is blank; sizes are plain numbers in world units.
/// </summary>
public class FirstSceneBuilder
{
	// The lane: the bowler stands at the origin and shoots along +z.
	private const float LANE_HALF_WIDTH = 3f;
	private const float LANE_END_Z = 105f;      // where the pin deck starts
	private const float PINS_Z = 110f;          // the head pin
	private const float END_LANE_Z = 118f;      // past the pins the tube may slow down and stop
	private const float BACK_WALL_Z = 135f;
	private const float CAMERA_LIMIT_Z = 98f;   // the game camera stops following here and looks at the pins
	private const int NUMBER_OF_CRATE_SPOTS = 24;
	// The tutorial's hands, which HandAnimation moves 10 units, show on a layer and camera of their own at 16 times
	// the UI's units: 20 screen pixels a unit.
	private const string GESTURE_LAYER = "TransparentFX";
	private const float GESTURE_SCALE = 16f;

	// The regular boosts' labels, in the order of the boost buttons, and the no-boost button's.
	public static readonly string[] BOOST_LABELS = { "jet_pack", "balloon_pop", "inflate", "snowball_throw", "no_boost" };
	public static readonly string[] CUT_SCENE_CLIPS = { "cut_scene_pump_fist_anim", "cut_scene_gunfingers_anim", "cut_scene_sportdrink_anim", "cut_scene_towel_anim", "cut_scene_eatingsandwich_anim" };

	/// <summary>
	/// Registers the builder of the first scene with the engine.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(Definitions.FIRST_FRAME_SCENE, Build);
	}

	private static void Build()
	{
		BuildSingletons();
		Transform pinDeck = BuildLane();
		BuildPins(pinDeck);
		BuildBowler();

		// The game controller makes the menu manager from its prefab on its first frame.
		GameController controller = Node("GameController", null, Vector3.zero).AddComponent<GameController>();
		controller.menuManager = MenuScreensBuilder.BuildMenuManager();
		MenuScreensBuilder.RegisterPrefabs();
	}

	// ---- the objects the code finds by tag or name ----

	private static void BuildSingletons()
	{
		Tagged("RegularGameplayManager", Definitions.REGULAR_GAMEPLAY_MANAGER_TAG).AddComponent<RegularGameplayManager>();
		Tagged("SoundManager", Definitions.SOUND_MANAGER_TAG).AddComponent<BELVONIASoundManager>();
		Tagged("MessageListener", Definitions.MESSAGE_LISTENER_TAG).AddComponent<MessageListener>();
		Tagged("AnalyticsManager", Definitions.ANALYTICS_TRACKING_TAG).AddComponent<AnalyticsTracking>();
		Tagged("AdSystemManager", Definitions.AD_SYSTEM_MANAGER).AddComponent<AddSystemManager>();
		Tagged("BrandBoostManager", Definitions.BRAND_BOOST_MANAGER).AddComponent<BrandBoostManager>();
		Tagged("InAppPurchasesManager", Definitions.INAPP_PURCHASES_MANAGER).AddComponent<InAppPurchasesManager>();

		// The UI camera: orthographic, one screen pixel to one texture pixel, drawing the UI layer only.
		GameObject uiCamera = Tagged("UICamera", "MainCamera");
		uiCamera.transform.position = new Vector3(0f, 0f, -10f);
		Camera camera = uiCamera.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f * BELVONIATexture.PIXEL_SIZE;
		camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		camera.depth = 1f;
		uiCamera.AddComponent<AudioListener>();

		Node("RateMessageManager", null, Vector3.zero).AddComponent<RateMessageManager>()._rateMessageAnimatedSpritePrefab = MenuScreensBuilder.RatePromptPrefab();

		BuildTutorial();
		BuildBoosts();
		BuildMultipliers();
	}

	private static void BuildTutorial()
	{
		TutorialManager tutorial = Tagged("TutorialManager", Definitions.TUTORIAL_MANAGER_TAG).AddComponent<TutorialManager>();
		tutorial.gestures = new List<GameObject>();
		Camera camera = Node("TutorialCamera", null, new Vector3(0f, 0f, -10f)).AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f * BELVONIATexture.PIXEL_SIZE * GESTURE_SCALE;
		camera.cullingMask = 1 << LayerMask.NameToLayer(GESTURE_LAYER);
		camera.depth = 2f;
		// One hand gesture for each step before the end, and the slider's steer gesture last.
		string[] gestures = { "gesture_pull_back", "gesture_left_right_01", "gesture_left_right_02", "gesture_steer", "gesture_crate", "gesture_boost", "gesture_slide_steer" };
		foreach (string gesture in gestures)
		{
			GameObject prefab = Engine.NewPrefab(gesture);
			MenuScreensBuilder.Sprite(prefab, 120, 120);
			prefab.layer = LayerMask.NameToLayer(GESTURE_LAYER);
			prefab.transform.localScale = Vector3.one * GESTURE_SCALE;
			HandAnimation hand = prefab.AddComponent<HandAnimation>();
			hand.handAnimation = prefab;
			tutorial.gestures.Add(prefab);
		}
	}

	private static void BuildBoosts()
	{
		// Boosts live in the scene under their manager: the shot fires the selected one.
		GameObject manager = Tagged("BoostManager", Definitions.BOOST_MANAGER_TAG);
		BoostManager boosts = manager.AddComponent<BoostManager>();
		SnowBallBullet snowBall = SnowBallPrefab();
		boosts.RegularGameBoosts = new Boost[] {
			NewBoost<SpeedPoweUp>(manager, Boost.POWER_TYPE.JET_PACK_TYPE, "Jet Pack", BOOST_LABELS[0], 3f, 0.3f),
			NewBoost<BalloonPop>(manager, Boost.POWER_TYPE.BALLON_POP_TYPE, "Ballon Pop", BOOST_LABELS[1], 3f, 0.3f),
			NewBoost<InflatePowerUp>(manager, Boost.POWER_TYPE.INFLATE_TYPE, "Inflate", BOOST_LABELS[2], 3f, 0.2f),
			NewBoost<SnowBallThrowPowerUp>(manager, Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE, "Snowball Throw", BOOST_LABELS[3], 3f, 0.2f) };
		((SnowBallThrowPowerUp)boosts.RegularGameBoosts[3]).snowBall = snowBall;
		boosts.ArcadeGameBoosts = boosts.RegularGameBoosts;
	}

	private static T NewBoost<T>(GameObject manager, Boost.POWER_TYPE id, string name, string label, float time, float probability) where T : Boost
	{
		T boost = Node("boost_" + label, manager.transform, Vector3.zero).AddComponent<T>();
		boost.boostID = id;
		boost.boostName = name;
		boost.boostLabel = label;
		boost.powerTime = time;
		boost.prizeTexture = new Texture2D(64, 64);
		boost._probabilityOfAppearance = probability;
		return boost;
	}

	private static SnowBallBullet SnowBallPrefab()
	{
		GameObject prefab = Engine.NewPrefab("snow_ball");
		prefab.tag = Definitions.SNOW_BALL_TAG;
		SphereCollider shape = prefab.AddComponent<SphereCollider>();
		shape.radius = 0.3f;
		prefab.AddComponent<Rigidbody>();
		return prefab.AddComponent<SnowBallBullet>();
	}

	private static void BuildMultipliers()
	{
		// Found by its name rather than a tag.
		GameObject manager = Tagged("pb_multiplier_manager_pf", Definitions.MULTIPLIER_MANAGER_TAG);
		MultiplierManager multipliers = manager.AddComponent<MultiplierManager>();
		int[] values = { 2, 3 };
		multipliers.RegularGameMultipliers = new Multiplier[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			Multiplier multiplier = Node("multiplier_x" + values[i], manager.transform, Vector3.zero).AddComponent<Multiplier>();
			multiplier.multiplierValue = values[i];
			multiplier.multiplierLabel = "MultiplierX" + values[i] + "Text";
			multiplier.prizeTexture = new Texture2D(64, 64);
			multiplier._probabilityOfAppearance = 0.1f;
			multipliers.RegularGameMultipliers[i] = multiplier;
		}
		multipliers.ArcadeGameMultipliers = multipliers.RegularGameMultipliers;
	}

	// ---- the lane ----

	/// <summary>
	/// The lane floor, the pin deck, the gutters on both sides, the side and back walls, the
	/// bumpers and the triggers along the lane. Returns the pin deck.
	/// </summary>
	private static Transform BuildLane()
	{
		Transform lane = Node(Definitions.STATIC_ENVIROMENT_NAME, null, Vector3.zero).transform;
		float laneLength = LANE_END_Z + 12f;
		Box("lane_floor", lane, new Vector3(0f, -0.5f, LANE_END_Z - laneLength / 2f), new Vector3(LANE_HALF_WIDTH * 2f, 1f, laneLength), null);
		GameObject deck = Box("pin_deck", lane, new Vector3(0f, -0.5f, (LANE_END_Z + BACK_WALL_Z) / 2f), new Vector3(LANE_HALF_WIDTH * 2f, 1f, BACK_WALL_Z - LANE_END_Z), Definitions.LIMIT_COLLIDERS_TAG);

		// The gutters sit a little lower than the lane, so a tube that leaves the lane drops in and
		// runs beside the pins to the back wall.
		GameObject gutters = Tagged("Gutters", null);
		gutters.transform.parent = lane;
		for (int side = -1; side <= 1; side += 2)
		{
			Box(side < 0 ? "left_gutter" : "right_gutter", gutters.transform, new Vector3(side * (LANE_HALF_WIDTH + 0.5f), -0.8f, BACK_WALL_Z / 2f - 6f), new Vector3(1f, 1f, BACK_WALL_Z + 12f), Definitions.GUTTERS_TAG);
			Box(side < 0 ? "left_wall" : "right_wall", lane, new Vector3(side * (LANE_HALF_WIDTH + 1.5f), 1f, 60f), new Vector3(1f, 4f, 150f), null);
		}
		Box("back_wall", lane, new Vector3(0f, 1f, BACK_WALL_Z + 0.5f), new Vector3(LANE_HALF_WIDTH * 2f + 4f, 4f, 1f), null);

		// Bumpers: walls along the lane's edges that the options and the HUD raise and lower.
		GameObject bumpers = Tagged("bumpers", Definitions.BUMPERS_COLLIDER_TAG);
		bumpers.transform.parent = lane;
		for (int side = -1; side <= 1; side += 2)
		{
			GameObject bumper = Box(side < 0 ? "leftBumper" : "rightBumper", bumpers.transform, new Vector3(side * (LANE_HALF_WIDTH + 0.1f), 0.5f, LANE_END_Z / 2f), new Vector3(0.2f, 1f, LANE_END_Z), Definitions.WALL_TAG);
			bumper.collider.enabled = false;
		}
		GameObject bumperAnimation = Tagged("bumpers_animation", Definitions.BUMPERS_ANIMATION_TAG);
		bumperAnimation.transform.parent = lane;
		AddClips(bumperAnimation, 0.5f, "10pin_bumpersup_anim");

		// Triggers the tube crosses: darkening, the pins ahead, the pins' count, the end of the lane.
		Trigger("start_opaque", lane, 95f, Definitions.START_OPAQUE_TAG);
		Trigger("pin_check", lane, 100f, Definitions.PIN_CHECK_COLLIDER_TAG);
		Trigger("pin_count", lane, 106f, Definitions.PIN_COUNT_COLLIDER_TAG);
		Trigger("end_lane", lane, END_LANE_Z, Definitions.END_LANE_TAG);
		Box("border", lane, new Vector3(0f, -6f, 60f), new Vector3(40f, 1f, 200f), Definitions.BORDER_TAG);

		GameObject references = Tagged("end_lane_references", Definitions.END_LANE_REFERENCES);
		references.transform.parent = lane;
		EndLaneReferences ends = references.AddComponent<EndLaneReferences>();
		ends.startReference = Node("start_reference", references.transform, new Vector3(0f, 0f, 95f)).transform;
		ends.endReference = Node("end_reference", references.transform, new Vector3(0f, 0f, END_LANE_Z)).transform;

		// The penguin by the pit, hidden while the bear brings the tube back.
		Shape("penguin", lane, new Vector3(LANE_HALF_WIDTH + 4f, 0.5f, BACK_WALL_Z - 2f)).gameObject.tag = Definitions.PENGUIN_TAG;

		BuildCrates(lane);
		return deck.transform;
	}

	private static void BuildCrates(Transform lane)
	{
		CratesController crates = Node("crates", lane, Vector3.zero).AddComponent<CratesController>();
		crates.craterSpots = new GameObject[NUMBER_OF_CRATE_SPOTS];
		for (int i = 0; i < NUMBER_OF_CRATE_SPOTS; i++)
		{
			// Spots in three lines along the lane, between the start and the pins.
			crates.craterSpots[i] = Node("crate_spot_" + i, crates.transform, new Vector3(((i % 3) - 1) * 1.5f, 0.5f, 25f + (i / 3) * 8f));
		}
		GameObject crate = Engine.NewPrefab("crate_pickup");
		crate.tag = Definitions.CRATER_TAG;
		BoxCollider shape = crate.AddComponent<BoxCollider>();
		shape.size = new Vector3(1f, 1f, 1f);
		shape.isTrigger = true;
		crate.AddComponent<MeshFilter>();
		crate.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		crate.AddComponent<Collectable>().rotate = true;
		crates.cratersPrefabs = new GameObject[] { crate };
	}

	private static void BuildPins(Transform deck)
	{
		GameObject pin = Engine.NewPrefab("pin");
		pin.tag = Definitions.PIN_TAG;
		pin.layer = LayerMask.NameToLayer("Pins");
		BoxCollider shape = pin.AddComponent<BoxCollider>();
		shape.center = new Vector3(0f, 0.5f, 0f);
		shape.size = new Vector3(0.3f, 1f, 0.3f);
		pin.AddComponent<Rigidbody>();
		pin.AddComponent<Pin>();
		pin.AddComponent<MeshFilter>();
		pin.AddComponent<MeshRenderer>();
		AddClips(pin, 1f, "pins_dance_anim");

		GameObject rack = Tagged("PinManager", Definitions.PIN_MANAGER_TAG);
		rack.transform.position = new Vector3(0f, 0f, PINS_Z);
		PinManager pins = rack.AddComponent<PinManager>();
		pins.pinPrefab = pin;
		pins.pinAnimation = "pins_dance_anim";
		pins.centerPoint = Node("pins_center", rack.transform, new Vector3(0f, 0.5f, PINS_Z + 1f)).transform;
	}

	// ---- the bowler and its rig ----

	/// <summary>
	/// The bowler: the slingshot base (dynamicComponents) holds the tube's parent, which holds the
	/// character with its controller, motor and the bear's pivot. The game camera rig, the visual
	/// bear and the slingshot are prefabs the character makes again for each throw; the scene starts
	/// with one copy of each. Drag areas lie flat under the slingshot on the drag layer.
	/// </summary>
	private static void BuildBowler()
	{
		Transform bowler = Node("bowler", null, Vector3.zero).transform;
		Transform tubeParent = Node("tube_parent", bowler, Vector3.zero).transform;
		tubeParent.gameObject.AddComponent<ResetScript>();
		bowler.gameObject.AddComponent<ResetScript>();

		GameObject player = Tagged("bear_character", Definitions.PLAYER_TAG);
		player.transform.parent = tubeParent;
		player.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		CharacterController controller = player.AddComponent<CharacterController>();
		controller.radius = 0.5f;
		controller.height = 1f;
		CharacterMotor motor = player.AddComponent<CharacterMotor>();
		motor.movement.maxGroundAcceleration = 20f;
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		body.mass = 2f;
		player.AddComponent<ResetScript>();
		player.AddComponent<LineRenderer>();

		// The rig's prefabs and their first copies come before the character, so that the camera
		// has found its character when the character starts.
		Transform dragAreas = Node("drag_areas", bowler, Vector3.zero).transform;
		Transform activeDragArea = DragArea("active_drag_area", dragAreas, new Vector3(0f, 2f, -5f), new Vector3(16f, 0.1f, 10f));
		BearTube bearPrefab = BearPrefab();
		SlingShoot slingShootPrefab = SlingshotPrefab();
		CameraParent cameraPrefab = CameraRigPrefab(activeDragArea);
		CameraParent cameraParent = Copy(cameraPrefab);
		// The scene's copy waits at the menu view, its path's first point, to fly to the game.
		Transform menuView = cameraParent.followBallCamera.GetComponent<SinglePath>().points[0];
		cameraParent.followBallCamera.transform.position = menuView.position;
		cameraParent.followBallCamera.transform.rotation = menuView.rotation;
		BearTube visualBear = Copy(bearPrefab);
		SlingShoot slingShoot = Copy(slingShootPrefab);
		RegularCharacter character = player.AddComponent<RegularCharacter>();
		character.polarBearPrefab = bearPrefab;
		character.slingShootPrefab = slingShootPrefab;
		character.cameraPrefab = cameraPrefab;
		character.cameraParent = cameraParent;
		character.visualBear = visualBear;
		character.slingShootInstance = slingShoot;

		character.dynamicComponents = bowler;
		character.parentTransform = tubeParent;
		character.bearTrasnform = Node("bear_pivot", player.transform, Vector3.zero).transform;
		character.bearTrasnform.gameObject.AddComponent<ResetScript>();
		character.lookPoint = Node("look_point", player.transform, new Vector3(0f, 1.5f, -20f)).transform;
		character.gunPosition = Node("gun_position", player.transform, new Vector3(0f, 1f, 1f)).transform;
		character.platformReference = Node("platform_reference", bowler, new Vector3(0f, 0f, 2f)).transform;
		character.platformReference.gameObject.AddComponent<ResetScript>();
		character.limiZReference = Node("camera_limit_z", null, new Vector3(0f, 0f, CAMERA_LIMIT_Z)).transform;
		character.finishLineReference = Node("finish_line", null, new Vector3(0f, 0f, END_LANE_Z)).transform;
		character.staticEnviroment = GameObject.Find(Definitions.STATIC_ENVIROMENT_NAME);
		character.leftLookPoints = new Transform[] { Node("left_look_point", bowler, new Vector3(-3f, 0f, 30f)).transform };
		character.rightLookPoints = new Transform[] { Node("right_look_point", bowler, new Vector3(3f, 0f, 30f)).transform };
		character.cratesController = Object.FindObjectOfType(typeof(CratesController)) as CratesController;
		// The player's name: on the menus, and in the corner of the game where the scoreboard shows
		// whose turn it is.
		MenuScreensBuilder.Text(Definitions.PLAYER_NAME_TEXT_OBJECT_NAME, null, 300f, 330f);
		GameObject nameCorner = MenuScreensBuilder.UIChild("current_player_corner", null, -400f, 240f);
		nameCorner.tag = Definitions.PLAYER_NAME_LABEL;
		character.playerName = MenuScreensBuilder.Text("current_player_name", nameCorner.transform, 0f, 0f);
		character.scoreManager = BuildScoreboard(nameCorner);
		character.player1Texture = new Texture2D(64, 64);
		character.player2Texture = new Texture2D(64, 64);

		// Drag areas, a little below the slingshot camera so that the lower half of the screen
		// reaches from in front of the bowler to far behind it: the pull area behind the start, the
		// reset area in front of it, the pivot on the bear (on the layer that starts a drag), and the dead
		// areas around them.
		character.dragAreaParent = dragAreas;
		character.activeDragArea = activeDragArea;
		character.validDragArea = character.activeDragArea;
		character.dragTransformation = character.activeDragArea;
		character.resetArea = DragArea("reset_drag_area", dragAreas, new Vector3(0f, 2f, 5f), new Vector3(16f, 0.1f, 10f));
		character.pivotDragArea = DragArea("pivot_drag_area", dragAreas, new Vector3(0f, 0.6f, 0f), new Vector3(1f, 0.1f, 1f));
		character.pivotDragArea.gameObject.layer = LayerMask.NameToLayer(Definitions.ACTIVATE_DRAG_LAYER);
		character.inactiveBottonDragArea = DragArea("inactive_bottom_drag_area", dragAreas, new Vector3(0f, 2f, -12f), new Vector3(16f, 0.1f, 4f));
		character.inactiveLeftDragArea = DragArea("inactive_left_drag_area", dragAreas, new Vector3(-10f, 2f, 0f), new Vector3(4f, 0.1f, 20f));
		character.inactiveRightDragArea = DragArea("inactive_right_drag_area", dragAreas, new Vector3(10f, 2f, 0f), new Vector3(4f, 0.1f, 20f));

		// The camera that the drag rays go through, standing where the game camera stands before a throw.
		GameObject slingshotCameraObject = Node("slingshot_camera", null, new Vector3(0f, 3f, -8f));
		Camera slingshotCamera = slingshotCameraObject.AddComponent<Camera>();
		slingshotCamera.fieldOfView = 48f;
		slingshotCamera.cullingMask = 0;
		slingshotCamera.enabled = false;
		character.slingshotCamera = slingshotCameraObject.AddComponent<SlingshotCamera>();
		character.levelPreviewCamera = slingshotCamera;

		character.bearReturn = BuildReturnBear();

		// The scene's first copies, wired as Restore wires the later ones.
		character.cameraParent.name = "camera_3d";
		character.visualBear.name = "visual_bear";
		character.slingShootInstance.name = "slinghoot";
		character.slingShootInstance.transform.parent = bowler;
		character.followBallCamera = character.cameraParent.followBallCamera;
		character.followBallCamera.limitZTransform = character.limiZReference;
		character.followBallCamera.target = player.transform;
		character.followBallCamera.targetCameraTransform = character.lookPoint;
		character.followBallCamera.newParent = player.transform;
		character.followBallCamera.bearReturn = character.bearReturn;
		character.mainCamera = character.followBallCamera.camera;
		character.ballJoint = character.slingShootInstance.ballJoint;
		character.sprintJoint = character.slingShootInstance.springJoint;
	}

	private static T Copy<T>(T prefab) where T : Component
	{
		return ((GameObject)Object.Instantiate(prefab.gameObject)).GetComponent<T>();
	}

	/// <summary>
	/// The game camera's rig: the camera, tagged Definitions.MAIN_CAMERA, starts behind the bowler,
	/// follows the tube and flies along its path between the menu view (first point) and the view
	/// behind the bowler (last).
	/// </summary>
	private static CameraParent CameraRigPrefab(Transform pullDragArea)
	{
		GameObject rig = Engine.NewPrefab("camera_rig");
		CameraParent parent = rig.AddComponent<CameraParent>();
		GameObject cameraObject = Node("game_camera", rig.transform, new Vector3(0f, 3f, -8f));
		cameraObject.transform.LookAt(new Vector3(0f, 0.5f, 30f));
		cameraObject.tag = Definitions.MAIN_CAMERA;
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.fieldOfView = 48f;
		camera.cullingMask = ~(1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer(GESTURE_LAYER));
		cameraObject.AddComponent<ResetScript>();
		parent.followBallCamera = cameraObject.AddComponent<FollowBall>();
		parent.followBallCamera.parentTransform = rig.transform;
		parent.followBallCamera.snowBall = SnowBallPrefab();
		parent.pullDragArea = pullDragArea;

		SinglePath path = cameraObject.AddComponent<SinglePath>();
		Transform menuView = Node("camera_menu_view", null, new Vector3(0f, 12f, -30f)).transform;
		menuView.rotation = Quaternion.Euler(15f, 0f, 0f);
		Transform gameView = Node("camera_game_view", null, new Vector3(0f, 3f, -8f)).transform;
		gameView.LookAt(new Vector3(0f, 0.5f, 30f));
		path.points = new Transform[] { menuView, gameView };
		path.time = 2f;
		return parent;
	}

	private static BearTube BearPrefab()
	{
		GameObject bear = Engine.NewPrefab("polar_bear");
		BearTube tube = bear.AddComponent<BearTube>();
		tube.bearAnimation = AddClips(bear, 0.5f, System.Enum.GetNames(typeof(BearTube.BEAR_ANIMATION)));
		tube.regularTube = Node("tube", bear.transform, Vector3.zero).transform;
		tube.bearRenderer = Shape("bear_model", bear.transform, Vector3.zero);
		tube.bearRenderer.gameObject.AddComponent<OpaqueScript>();
		tube.traceEffect = Effect("trace_effect", bear.transform);
		tube.trailEffect = Effect("trail_effect", bear.transform);
		tube.shadowEffect = Effect("shadow_effect", bear.transform);
		tube.splashEffect = Effect("splash_effect", bear.transform);
		tube.velocityEffect = Effect("velocity_effect", bear.transform);
		tube.opaqueEffect = Effect("opaque_effect", bear.transform);
		tube.jetBoostEffect = Effect("jet_boost_effect", bear.transform);
		tube.balloonPopEffect = Effect("balloon_pop_effect", bear.transform);
		tube.snowBallThrowEffect = Effect("snow_ball_throw_effect", bear.transform);
		tube.collectEffect = Effect("collect_effect", bear.transform);
		return tube;
	}

	private static SlingShoot SlingshotPrefab()
	{
		GameObject sling = Engine.NewPrefab("slingshot");
		SlingShoot slingShoot = sling.AddComponent<SlingShoot>();
		slingShoot.ballJoint = Node("ball_joint", sling.transform, new Vector3(0f, 0.5f, 0f)).transform;
		slingShoot.ballJoint.gameObject.AddComponent<ResetScript>();
		slingShoot.springJoint = Node("spring_joint", sling.transform, new Vector3(0f, 0.5f, 2f)).transform;
		return slingShoot;
	}

	/// <summary>
	/// The bear that carries the tube back: it rides from the pit behind the pins down the side of
	/// the lane to the bowler.
	/// </summary>
	private static ReturnBear BuildReturnBear()
	{
		GameObject bear = Node("return_bear", null, new Vector3(LANE_HALF_WIDTH + 4f, 0f, BACK_WALL_Z - 5f));
		SinglePath path = bear.AddComponent<SinglePath>();
		path.points = new Transform[] {
			Node("return_point_0", null, new Vector3(LANE_HALF_WIDTH + 4f, 0f, 60f)).transform,
			Node("return_point_1", null, new Vector3(LANE_HALF_WIDTH + 4f, 0f, 2f)).transform };
		path.time = 2f;
		ReturnBear returnBear = bear.AddComponent<ReturnBear>();
		returnBear.cameraMovePoint = Node("camera_move_point", bear.transform, new Vector3(0f, 3f, -6f)).transform;
		returnBear.cameraLookPoint = Node("camera_look_point", bear.transform, new Vector3(0f, 0.5f, 0f)).transform;
		returnBear.bearRenderer = Shape("return_bear_model", bear.transform, Vector3.zero);
		return returnBear;
	}

	/// <summary>
	/// The in-game score strip on the UI layer, near the top of the screen: ten frame cells made
	/// from the cell prefabs, scrolled to the current frame.
	/// </summary>
	private static ScoreboardManager BuildScoreboard(GameObject playerName)
	{
		GameObject board = Tagged("scoreboard", Definitions.SCORE_BOARD_MANAGER_TAG);
		board.layer = LayerMask.NameToLayer("UI");
		board.transform.position = MenuScreensBuilder.ScreenPoint(-400f, 160f);
		ScoreboardManager scores = board.AddComponent<ScoreboardManager>();
		scores.NormalBowlingFrameScorePrefab = MenuScreensBuilder.FrameCell("normal_frame_cell", null, 2).gameObject;
		scores.LastBowlingFrameScorePrefab = MenuScreensBuilder.FrameCell("last_frame_cell", null, 3).gameObject;
		scores.frameSpacing = 160f * BELVONIATexture.PIXEL_SIZE;
		scores.playerName = playerName;
		board.AddComponent<ScrollManager>();

		// The strip's divider shows which frame is being bowled.
		GameObject divider = MenuScreensBuilder.Sprite(MenuScreensBuilder.UIChild("frame_divider", null, 0f, 200f), 800, 4).gameObject;
		FrameJumper jumper = divider.AddComponent<FrameJumper>();
		jumper._texturesArray = new Texture[10];
		for (int i = 0; i < jumper._texturesArray.Length; i++)
		{
			jumper._texturesArray[i] = new Texture2D(800, 4);
		}
		return scores;
	}

	// ---- helpers ----

	/// <summary>
	/// A new object under the parent (a prefab's child is prefab too) at the local position.
	/// </summary>
	public static GameObject Node(string name, Transform parent, Vector3 localPosition)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = parent;
		node.transform.localPosition = localPosition;
		return node;
	}

	private static GameObject Tagged(string name, string tag)
	{
		GameObject node = Node(name, null, Vector3.zero);
		if (tag != null)
		{
			node.tag = tag;
		}
		return node;
	}

	private static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag)
	{
		GameObject box = Node(name, parent, Vector3.zero);
		box.transform.position = position;
		box.AddComponent<BoxCollider>().size = size;
		if (tag != null)
		{
			box.tag = tag;
		}
		return box;
	}

	private static void Trigger(string name, Transform lane, float z, string tag)
	{
		Box(name, lane, new Vector3(0f, 0.5f, z), new Vector3(LANE_HALF_WIDTH * 2f + 4f, 3f, 1f), tag).collider.isTrigger = true;
	}

	private static Transform DragArea(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject area = Box(name, parent, position, size, null);
		area.layer = LayerMask.NameToLayer(Definitions.DRAG_LAYER);
		area.collider.isTrigger = true;
		return area.transform;
	}

	private static Renderer Shape(string name, Transform parent, Vector3 localPosition)
	{
		GameObject shape = Node(name, parent, localPosition);
		shape.AddComponent<MeshFilter>();
		MeshRenderer renderer = shape.AddComponent<MeshRenderer>();
		renderer.material = new Material(Shader.Find("Diffuse"));
		return renderer;
	}

	// An effect is an object the bear switches on and off; it starts off.
	private static GameObject Effect(string name, Transform parent)
	{
		GameObject effect = Shape(name, parent, Vector3.zero).gameObject;
		effect.SetActive(false);
		return effect;
	}

	public static Animation AddClips(GameObject target, float length, params string[] clips)
	{
		Animation animation = target.GetComponent<Animation>() ?? target.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			animation.AddClip(new AnimationClip(clip, length), clip);
		}
		return animation;
	}
}
