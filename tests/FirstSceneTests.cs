using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The first scene as FirstSceneBuilder makes it, played through the game's own code as a player would.
public class FirstSceneTests : IDisposable
{
	// The message channel's requests go to the loopback listener, which has no answers queued.
	public FirstSceneTests()
	{
		Environment.SetEnvironmentVariable("http_proxy", LoopbackChannel.Instance.Proxy);
	}

	// The screen to show is static, as in the game: the next launch starts on the main menu again.
	public void Dispose()
	{
		MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
		Environment.SetEnvironmentVariable("http_proxy", null);
	}

	static void Press(Vector3 point, bool down)
	{
		Input.mousePosition = point;
		Input.SetMouseButton(0, down);
		Engine.RunFrame();
	}

	/// <summary>Loads the first scene and taps Play (or another game's button) on its main menu; returns the HUD once it shows.</summary>
	static HudControlsScreen StartGame(string button = "playButton", Action loaded = null)
	{
		MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
		FirstSceneBuilder.Register();
		Application.LoadLevel(Definitions.FIRST_FRAME_SCENE);
		if (loaded != null) loaded();
		Engine.RunSeconds(6f);

		Vector3 play = Camera.main.WorldToScreenPoint(GameObject.Find(button).transform.position);
		Press(play, true);
		Press(play, false);
		Assert.True(EngineTestScope.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(HudControlPinBowlingScreen)) != null, 500));
		return (HudControlsScreen)UnityEngine.Object.FindObjectOfType(typeof(HudControlPinBowlingScreen));
	}

	[Fact]
	public void ATwoPlayerGameShowsTheCurrentPlayersNameInItsCorner()
	{
		using (new EngineTestScope())
		{
			StartGame("polarCaveButton");
			GameObject name = GameObject.Find("current_player_name");
			Assert.True(name && name.renderer.enabled);
			Assert.NotEqual("", name.GetComponent<BELVONIAText>().Text);
			Assert.Empty(Engine.Exceptions);
		}
	}

	/// <summary>The sling is pulled from the middle of the screen towards its bottom edge and let go.</summary>
	static void PullAndRelease()
	{
		Press(new Vector3(512f, 384f, 0f), true);
		Press(new Vector3(512f, 250f, 0f), true);
		Press(new Vector3(512f, 150f, 0f), true);
		Press(new Vector3(512f, 150f, 0f), false);
	}

	[Fact]
	public void AGameStartedFromTheMainMenuScoresAThrowPulledAndReleasedAndTheNextStartsBehindTheBowler()
	{
		using (new EngineTestScope())
		{
			StartGame();
			// The tutorial's first hand shows, and stays on the screen half a second apart (a leg of its move).
			GameObject hand = GameObject.Find("gesture_pull_back(Clone)");
			Camera handCamera = Camera.FindCameraForLayer(hand.layer);
			Assert.InRange(handCamera.WorldToScreenPoint(hand.transform.position).y, 0f, Screen.height);
			Engine.RunSeconds(0.5f);
			Assert.InRange(handCamera.WorldToScreenPoint(hand.transform.position).y, 0f, Screen.height);
			PullAndRelease();
			RoundScore firstFrame = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.PlayerScores[0];
			Assert.True(EngineTestScope.RunUntil(() => firstFrame.GetShotScore(0) != -1, 1000));
			Assert.Equal(10, firstFrame.GetShotScore(0));

			// The next throw's camera, made again from the rig's prefab, stands behind the bowler, and the
			// next bear is not left dark by the last one's darkening near the lane's end.
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			Assert.True(EngineTestScope.RunUntil(() => !bear.IsShoting() && bear.IsReadyToPlay(), 3000));
			Assert.Equal(new Vector3(0f, 3f, -8f), GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).transform.position);
			Assert.Equal(Color.white, bear.GetBear().bearRenderer.material.color);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ThePowerButtonFiresTheChosenBoostDuringAThrow()
	{
		using (new EngineTestScope())
		{
			HudControlsScreen hud = StartGame();
			// The jet pack chosen on the boost screen, handed to the steering as the HUD does when it opens.
			BoostManager.Singleton.SelectedBoost = BoostManager.Singleton.GetBoost(Boost.POWER_TYPE.JET_PACK_TYPE);
			hud.ChangeBoost();
			Boost copy = BoostManager.Singleton.SelectedBoost;
			PullAndRelease();
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			Assert.True(EngineTestScope.RunUntil(() => bear.IsShoting(), 50));

			GameObject button = hud.tapControl.powerUpButton.gameObject;
			Vector3 point = Camera.FindCameraForLayer(button.layer).WorldToScreenPoint(button.transform.position);
			Press(point, true);
			Engine.RunSeconds(0.3f);
			// Past the top speed of a throw without the jet pack.
			Assert.True(bear.GetComponent<CharacterMotor>().movement.velocity.magnitude > 70f);
			Engine.RunSeconds(3f);   // the jet pack's time runs out
			Press(point, false);

			// Chosen again for the next throw, the jet pack has its full time again.
			Assert.True(EngineTestScope.RunUntil(() => hud == null, 1000));
			Assert.True(EngineTestScope.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(HudControlPinBowlingScreen)) != null && bear.IsReadyToPlay(), 3000));
			Assert.True(copy == null);   // the spent copy is gone with its throw
			hud = (HudControlsScreen)UnityEngine.Object.FindObjectOfType(typeof(HudControlPinBowlingScreen));
			BoostManager.Singleton.SelectedBoost = BoostManager.Singleton.GetBoost(Boost.POWER_TYPE.JET_PACK_TYPE);
			hud.ChangeBoost();
			PullAndRelease();
			Assert.True(EngineTestScope.RunUntil(() => bear.IsShoting(), 50));
			Press(point, true);
			Engine.RunSeconds(0.3f);
			Assert.True(bear.GetComponent<CharacterMotor>().movement.velocity.magnitude > 70f);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ASnowballFiredAtTheRackKnocksPinsDownBeforeTheBearGetsThere()
	{
		using (new EngineTestScope())
		{
			HudControlsScreen hud = StartGame();
			BoostManager.Singleton.SelectedBoost = BoostManager.Singleton.GetBoost(Boost.POWER_TYPE.SNOW_BALL_THROW_TYPE);
			hud.ChangeBoost();
			PullAndRelease();
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			Assert.True(EngineTestScope.RunUntil(() => bear.transform.position.z > 45f, 200));
			Tap(hud.tapControl.powerUpButton.gameObject);
			Assert.True(EngineTestScope.RunUntil(() => bear.transform.position.z > 100f, 200));
			Assert.True(GameObject.FindGameObjectWithTag(Definitions.PIN_MANAGER_TAG).GetComponent<PinManager>().GetNumberOfPinsDropped() > 0);
			Assert.Empty(Engine.Exceptions);
		}
	}

	static void Tap(GameObject button)
	{
		Vector3 point = Camera.FindCameraForLayer(button.layer).WorldToScreenPoint(button.transform.position);
		Press(point, true);
		Press(point, false);
	}

	[Fact]
	public void AGameLeftForTheMainMenuPutsTheBowlerBackAtTheStart()
	{
		Environment.SetEnvironmentVariable("http_proxy", LoopbackChannel.Instance.Proxy);
		using (new EngineTestScope())
		{
			StartGame();
			PullAndRelease();
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			Engine.RunSeconds(1f);
			Tap(GameObject.Find("pauseButton"));
			Assert.True(EngineTestScope.RunUntil(() => GameObject.Find("homeButton") != null, 200));
			Tap(GameObject.Find("homeButton"));
			Assert.True(EngineTestScope.RunUntil(() => MenuManager.saveScreen == MenuManager.Screens.MAIN_MENU, 200));
			Assert.False(bear.IsShoting());
			Assert.Equal(0f, bear.transform.position.z);
			Assert.Empty(Engine.Exceptions);
		}
	}

	/// <summary>Waits until the screen object of the given name shows, then taps its button.</summary>
	static void TapOnScreen(string screen, string button)
	{
		Assert.True(EngineTestScope.RunUntil(() => GameObject.Find(screen) != null, 200), screen);
		Engine.RunFrame();
		Tap(GameObject.Find(button));
	}

	[Fact]
	public void AnOpenedCrateOffersTheSponsoredCrateWhoseCampaignGivesAnother()
	{
		using (new EngineTestScope())
		{
			StartGame();
			TutorialManager.Singleton.CurrentPhase = TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP;
			MenuManager.saveScreen = MenuManager.Screens.CRATES_SCREEN;
			Assert.True(EngineTestScope.RunUntil(() => GameObject.Find("pb_crates_animation") != null, 200));
			Engine.RunSeconds(2f);
			for (int tap = 0; tap < 3; tap++)
			{
				Tap(GameObject.Find("CrateTap"));
			}
			Assert.True(EngineTestScope.RunUntil(() => GameObject.Find("promoCrateButton") != null, 200));
			// A tap on the crate once it is open does nothing.
			BELVONIAAnimatedSprite crate = ((CrateSelector)UnityEngine.Object.FindObjectOfType(typeof(CrateSelector))).Crate;
			int frame = crate.CurrentFrame;
			Tap(GameObject.Find("CrateTap"));
			Assert.Equal(frame, crate.CurrentFrame);
			int crates = CrateSelector.numberOfCrates;
			Tap(GameObject.Find("promoCrateButton"));
			Assert.True(EngineTestScope.RunUntil(() => CrateSelector.numberOfCrates == crates + 1, 100));
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void TheMainMenuPlaysTheMenuMusic()
	{
		using (new EngineTestScope())
		{
			FirstSceneBuilder.Register();
			Application.LoadLevel(Definitions.FIRST_FRAME_SCENE);
			Assert.True(EngineTestScope.RunUntil(() => BELVONIASoundManager.Instance.BackgroundMusicAudioClip != null, 1000));
			Assert.Equal("music_PolarBowler_Menu_v2", BELVONIASoundManager.Instance.BackgroundMusicAudioClip.name);
		}
	}

	[Fact]
	public void TheBoostStepAndTheSlidersSteerStepEachShowTheirOwnGesture()
	{
		HudControlsScreen.ControlsScheme scheme = HudControlsScreen.selectedControl;
		using (new EngineTestScope())
		{
			FirstSceneBuilder.Register();
			Application.LoadLevel(Definitions.FIRST_FRAME_SCENE);
			Engine.RunFrame();
			TutorialManager tutorial = TutorialManager.Singleton;
			tutorial.CurrentPhase = TutorialManager.TUTORIAL_STEPS.BOOST_STEP;
			tutorial.StartGestureAnimation();
			Engine.RunFrame();
			Assert.Null(GameObject.Find("gesture_slide_steer(Clone)"));
			tutorial.StopGestureAnimation();
			HudControlsScreen.selectedControl = HudControlsScreen.ControlsScheme.SLIDE;
			tutorial.CurrentPhase = TutorialManager.TUTORIAL_STEPS.STEER_STEP;
			tutorial.StartGestureAnimation();
			Engine.RunFrame();
			HudControlsScreen.selectedControl = scheme;
			Assert.NotNull(GameObject.Find("gesture_slide_steer(Clone)"));
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void APausedGameComesBackToPlayThroughTheInGameOptions()
	{
		using (new EngineTestScope())
		{
			StartGame();
			Tap(GameObject.Find("pauseButton"));
			TapOnScreen("pb_menu_pausemenu_animation", "optionsButton");
			// The in-game options and their info page, with no way to the controls screen, which leaves for the main menu.
			Assert.True(EngineTestScope.RunUntil(() => GameObject.Find("pb_options_ingame_animation") != null, 200));
			Assert.Null(GameObject.Find("controlsButton"));
			TapOnScreen("pb_options_ingame_animation", "infoButton");
			TapOnScreen("pb_info_ingame_animation", "backButton");
			TapOnScreen("pb_options_ingame_animation", "backButton");
			TapOnScreen("pb_menu_pausemenu_animation", "resumeButton");
			Assert.True(EngineTestScope.RunUntil(() => MenuManager.saveScreen == MenuManager.Screens.INGAME_REGULAR, 200));
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ABowlerWithNoLineRendererStillStartsAndScoresItsThrow()
	{
		using (new EngineTestScope())
		{
			StartGame(loaded: () => UnityEngine.Object.DestroyImmediate(GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<LineRenderer>()));
			PullAndRelease();
			RoundScore firstFrame = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame.PlayerScores[0];
			Assert.True(EngineTestScope.RunUntil(() => firstFrame.GetShotScore(0) != -1, 1000));
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void TheBearHeldWithSpaceSlidesOnWhenLetGoOnAFrameWithNoPhysicsStep()
	{
		using (new EngineTestScope())
		{
			StartGame();
			PullAndRelease();
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			CharacterMotor motor = bear.GetComponent<CharacterMotor>();
			Assert.True(EngineTestScope.RunUntil(() => bear.transform.position.z > 5f, 200));
			Input.SetKey(KeyCode.Space, true);
			Engine.RunFrames(5);
			Assert.True(motor.sleep);
			Engine.FrameStep = 0.01f;   // two frames to each physics step, the first without one
			Input.SetKey(KeyCode.Space, false);
			Engine.RunFrames(5);
			Assert.False(motor.sleep);
		}
	}

	[Fact]
	public void TheCameraFollowingTheBearsPathMovesWithIt()
	{
		using (new EngineTestScope())
		{
			StartGame();
			FollowBall follow = GameObject.FindGameObjectWithTag(Definitions.MAIN_CAMERA).GetComponent<FollowBall>();
			follow.StartFollowPath();
			PullAndRelease();
			Character bear = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG).GetComponent<Character>();
			Assert.True(EngineTestScope.RunUntil(() => bear.transform.position.z > 30f, 300));
			// Behind the bear, where its look point is.
			Assert.InRange(follow.transform.position.z, bear.transform.position.z - 22f, bear.transform.position.z - 18f);
		}
	}

	/// <summary>A bowler of another kind added to the scene's bear, with the bear's rig and the HUD's controls, once started.</summary>
	static T OtherBowler<T>(HudControlsScreen hud) where T : Character
	{
		GameObject player = GameObject.FindGameObjectWithTag(Definitions.PLAYER_TAG);
		Character bear = player.GetComponent<Character>();
		T bowler = player.AddComponent<T>();
		foreach (FieldInfo field in typeof(Character).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			field.SetValue(bowler, field.GetValue(bear));
		}
		bowler.SetControls(hud);
		Engine.RunFrame();
		return bowler;
	}

	[Fact]
	public void APressOnThePivotStartsDraggingIt()
	{
		using (new EngineTestScope())
		{
			Character bowler = OtherBowler<Character>(StartGame());
			bowler.SetReadyToPlay(true);
			Press(bowler.mainCamera.WorldToScreenPoint(bowler.pivotDragArea.position), true);
			Assert.True(bowler.IsDraggingPivot() || bowler.IsDragging());
		}
	}

	[Fact]
	public void ABowlerThatCollectedACrateSaysSoWhenItsTurnEnds()
	{
		using (new EngineTestScope())
		{
			HudControlsScreen hud = StartGame();
			foreach (Character bowler in new Character[] { OtherBowler<Character>(hud), OtherBowler<ArcadeCharacter>(hud) })
			{
				bowler.enabled = false;
				GameObject crate = new GameObject("crate");
				crate.tag = Definitions.CRATER_TAG;
				bowler.OnTriggerEnter(crate.AddComponent<BoxCollider>());
				RegularGameplayManager.Singleton.ShowCraterScene = false;
				bowler.Restore();
				Assert.True(RegularGameplayManager.Singleton.ShowCraterScene, bowler.GetType().Name);
			}
		}
	}
}
