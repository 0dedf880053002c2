/*
 * Plays bowling shots through RegularGameplayManager, ScoreboardManager and PinManager. Lane
 * builds the tagged managers and a pin prefab that the pin manager racks from. Shoot tips chosen
 * pins over and has the pin manager count them, and NextShot or NextTurn rerack between shots as
 * the gameplay manager would. The tests cover ten-pin frame progression and totals, the 7-10
 * split, two players taking turns, the polar score bonuses, the strike and scorecard screens, the
 * snow power-ups, and the scoreboard cells with their scrolling. MenuManager.saveScreen is static,
 * and each test that changes it sets it back to MAIN_MENU.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScoringTests
{
	/// <summary>A game manager with one player, a scoreboard with its player name, and a pin manager with its rack set up.</summary>
	static PinManager Lane()
	{
		GameObject manager = new GameObject("manager");
		manager.tag = Definitions.REGULAR_GAMEPLAY_MANAGER_TAG;
		manager.AddComponent<RegularGameplayManager>();
		// One player; the two-player test later calls CreatePlayer(2) on the same manager.
		RegularGameplayManager.Singleton.CreatePlayer(1);
		GameObject board = new GameObject("board");
		board.tag = Definitions.SCORE_BOARD_MANAGER_TAG;
		board.AddComponent<ScoreboardManager>().playerName = new GameObject("player_name");
		GameObject boosts = new GameObject("boosts");
		boosts.tag = Definitions.BOOST_MANAGER_TAG;
		boosts.AddComponent<BoostManager>();

		// A box 0.3 wide and 1 tall, centre raised 0.5 so its bottom sits at the pin's origin;
		// racked copies are named pin_1 to pin_10, which Shoot and GameObject.Find rely on.
		GameObject pin = Engine.NewPrefab("pin");
		pin.tag = Definitions.PIN_TAG;
		BoxCollider shape = pin.AddComponent<BoxCollider>();
		shape.center = new Vector3(0, 0.5f, 0);
		shape.size = new Vector3(0.3f, 1f, 0.3f);
		pin.AddComponent<Rigidbody>();
		pin.AddComponent<Pin>();
		GameObject rack = new GameObject("pins");
		rack.tag = Definitions.PIN_MANAGER_TAG;
		// The rack stands 10 units down the lane, in the path of the bear launched in the first
		// test.
		rack.transform.position = new Vector3(0, 0, 10);
		PinManager pins = rack.AddComponent<PinManager>();
		pins.pinPrefab = pin;
		// One frame so the pin manager racks its pins before any shot.
		Engine.RunFrame();
		return pins;
	}

	static Game CurrentGame { get { return RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame; } }

	/// <summary>Tips over the given pins (numbers 1 to 10) that still stand, then scores the shot.</summary>
	static bool Shoot(params int[] numbers)
	{
		foreach (GameObject pin in GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG))
		{
			foreach (int number in numbers)
			{
				if (pin.name == "pin_" + number)
					pin.transform.rotation = Quaternion.Euler(90, 0, 0);
			}
		}
		// In these tests the result is true for a strike and false for spares, gutters and open
		// shots.
		return RegularGameplayManager.Singleton.MyPinManager.CalculatePins();
	}

	/// <summary>What the gameplay manager does between shots: a full rack after a strike, spare or frame end, else the fallen pins go.</summary>
	static void NextShot()
	{
		PinManager pins = RegularGameplayManager.Singleton.MyPinManager;
		if (ScoreboardManager.Singleton.IsRoundFinished || RegularGameplayManager.Singleton.CurrentPlayerLastShotResult != Definitions.REGULAR_SHOT_RESULT)
			pins.RestartAllPins();
		pins.RestartCurrentPins();
		// Cleared by hand, as no turn of the gameplay manager runs between these shots.
		ScoreboardManager.Singleton.IsRoundFinished = false;
		Engine.RunFrame();
	}

	/// <summary>
	/// All ten pin numbers, for strikes and for spares off a full rack.
	/// </summary>
	static readonly int[] All = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

	[Fact]
	public void TheBearKnocksPinsDownAndTheShotIsScored()
	{
		using (new EngineTestScope())
		{
			PinManager pins = Lane();
			GameObject floor = new GameObject("floor");
			floor.transform.position = new Vector3(0, -0.5f, 10);
			floor.AddComponent<BoxCollider>().size = new Vector3(10, 1, 40);
			GameObject bear = new GameObject("bear");
			bear.tag = Definitions.PLAYER_TAG;
			bear.transform.position = new Vector3(0, 0.6f, 0);
			CharacterController controller = bear.AddComponent<CharacterController>();
			controller.radius = 0.4f;
			controller.height = 1.2f;

			// Launched down the lane as RegularCharacter does, by its motor's velocity.
			bear.AddComponent<CharacterMotor>().movement.velocity = new Vector3(0, 0, 30f);

			// The pins get physics only now, after the bear is placed; two seconds run before
			// waiting, up to the bound of 200, for them to settle.
			pins.StartPinsPhysics();
			Engine.RunSeconds(2f);
			Assert.True(EngineTestScope.RunUntil(() => pins.ArePinsReadyToRestore(), 200));

			int dropped = pins.GetNumberOfPinsDropped();
			Assert.True(dropped > 0);
			pins.CalculatePins();
			// The first shot of frame 0 must record exactly the pins the manager counted as
			// dropped.
			Assert.Equal(dropped, CurrentGame.PlayerScores[0].GetShotScore(0));
		}
	}

	[Fact]
	public void FramesAdvanceByTenPinRulesWithTheTenthFramesBonusShots()
	{
		using (new EngineTestScope())
		{
			Lane();
			Assert.True(Shoot(All));
			// A strike ends the frame at once, so the round moves to 1.
			Assert.Equal(Definitions.STRIKE_SHOT_RESULT, RegularGameplayManager.Singleton.CurrentPlayerLastShotResult);
			Assert.True(ScoreboardManager.Singleton.IsRoundFinished);
			Assert.Equal(1, CurrentGame.CurrentRound);
			NextShot();

			// A gutter then all ten is a spare, not a strike.
			Assert.False(Shoot());
			// A gutter ball is graded BAD_SHOOT and leaves the frame open on its second turn.
			Assert.Equal(RoundScore.SHOOT_PERFORMANCE.BAD_SHOOT, CurrentGame.PlayerScores[1].Performance);
			Assert.False(ScoreboardManager.Singleton.IsRoundFinished);
			Assert.Equal(2, CurrentGame.CurrentTurn);
			NextShot();
			Assert.False(Shoot(All));
			Assert.Equal(Definitions.SPARE_SHOT_RESULT, RegularGameplayManager.Singleton.CurrentPlayerLastShotResult);
			Assert.True(CurrentGame.PlayerScores[1].IsSpare);
			NextShot();

			// Frames 2 to 8 are each 3 pins then 1 more, open frames of 4, leaving round 9 as the
			// tenth frame.
			for (int frame = 2; frame < 9; frame++)
			{
				Shoot(1, 2, 3);
				Assert.Equal(Definitions.REGULAR_SHOT_RESULT, RegularGameplayManager.Singleton.CurrentPlayerLastShotResult);
				NextShot();
				Shoot(4);
				NextShot();
			}
			Assert.Equal(9, CurrentGame.CurrentRound);

			// Tenth frame: strike, then 4 of a fresh rack, then the other 6 for a spare, and the game ends.
			Assert.True(Shoot(All));
			// In the tenth frame a strike does not end the round; the turn counter goes on to the
			// bonus shots.
			Assert.Equal(2, CurrentGame.CurrentTurn);
			Assert.False(RegularGameplayManager.Singleton.CurrentPlayer.IsPlayerGameFinished);
			NextShot();
			// After the strike the rack is full again, so 4 of 10 is a regular shot and the third
			// shot clears the other 6 as a spare.
			Assert.False(Shoot(1, 2, 3, 4));
			Assert.Equal(3, CurrentGame.CurrentTurn);
			NextShot();
			// Only 6 pins stand, and Shoot finds pins by tag, so the removed ones are simply not
			// found.
			Shoot(All);
			Assert.Equal(Definitions.SPARE_SHOT_RESULT, RegularGameplayManager.Singleton.CurrentPlayerLastShotResult);
			Assert.True(RegularGameplayManager.Singleton.CurrentPlayer.IsPlayerGameFinished);
			Assert.True(ScoreboardManager.Singleton.IsRoundFinished);

			// 10+10 + 10+3 + 7 x (3+1) + 20 = 81
			Assert.Equal(81, CurrentGame.PlayerScores[9].TotalScore);
			Assert.Equal(81, CurrentGame.LastScore);
		}
	}

	[Fact]
	public void AnOpenTenthFrameEndsTheGameAfterTwoShots()
	{
		using (new EngineTestScope())
		{
			Lane();
			// Round 9 is the tenth frame, as rounds count from 0, so two open shots finish the
			// game and the round stays at 9.
			CurrentGame.CurrentRound = 9;
			Shoot(1);
			NextShot();
			Shoot(2);
			Assert.True(RegularGameplayManager.Singleton.CurrentPlayer.IsPlayerGameFinished);
			Assert.Equal(9, CurrentGame.CurrentRound);
		}
	}

	[Fact]
	public void TotalsCountStrikeAndSpareBonusesFromTheShotsBowledSoFar()
	{
		// RoundScore alone, with no scene: nine two-shot frames and a three-shot tenth.
		List<RoundScore> rounds = new List<RoundScore>();
		for (int i = 0; i < 9; i++)
			rounds.Add(new RoundScore(2));
		rounds.Add(new RoundScore(3));
		for (int i = 0; i < 9; i++)
			rounds[i].SetShotScore(0, 10);
		// With nine strikes and an empty tenth, frames 0 to 6 have both bonus shots known, so
		// frame 6 totals 7 x 30 = 210; the tenth has no shot and its total stays -1.
		RoundScore.UpdateTotals(rounds);
		Assert.Equal(210, rounds[6].TotalScore);
		Assert.Equal(-1, rounds[9].TotalScore);

		rounds[9].SetShotScore(0, 10);
		rounds[9].SetShotScore(1, 10);
		rounds[9].SetShotScore(2, 10);
		RoundScore.UpdateTotals(rounds);
		// Three strikes in the tenth complete the perfect game of 300.
		Assert.Equal(300, rounds[9].TotalScore);

		// X X X X X X X X 3/ X3: 6 x 30, then 10+10+3, 10+3+7, 3+7+10, 10+3.
		rounds[8].SetShotScore(0, 3);
		rounds[8].SetShotScore(1, 7);
		rounds[9].SetShotScore(1, 3);
		// -1 marks the third shot as not bowled, so the tenth is a strike and a 3 with no third
		// ball.
		rounds[9].SetShotScore(2, -1);
		RoundScore.UpdateTotals(rounds);
		Assert.True(rounds[8].IsSpare);
		Assert.False(rounds[9].IsSpare);
		// 6 x 30 = 180, then 23, 20, 20 and 13 bring the total to 256.
		Assert.Equal(256, rounds[9].TotalScore);
	}

	[Fact]
	public void RestartCurrentPinsClearsTheFallenAndKnowsTheSevenTenSplit()
	{
		using (new EngineTestScope())
		{
			PinManager pins = Lane();
			// Pins 7 and 10 are left standing, the split; RestartCurrentPins then removes the
			// eight fallen ones.
			Shoot(1, 2, 3, 4, 5, 6, 8, 9);
			Assert.Equal(8, pins.GetNumberOfPinsDropped());
			pins.RestartCurrentPins();
			Engine.RunFrame();

			Assert.True(pins.IsSplit7_10());
			Assert.Equal(2, GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG).Length);
			Assert.Equal(0, pins.GetNumberOfPinsDropped());
			// A full rack clears the split and brings back all ten pins.
			pins.RestartAllPins();
			Engine.RunFrame();
			Assert.False(pins.IsSplit7_10());
			Assert.Equal(10, GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG).Length);
		}
	}

	[Fact]
	public void TheScoreboardMarksShotsAndShowsTotalsOnceTheirBonusIsKnown()
	{
		using (new EngineTestScope())
		{
			// One cell prefab serves both frame kinds: three shot slots and a total slot, each on
			// a child object.
			GameObject cell = Engine.NewPrefab("cell");
			FrameScoreManager frame = cell.AddComponent<FrameScoreManager>();
			frame._shotScoreManager = new SingleShotScoreManager[3];
			for (int i = 0; i < 4; i++)
			{
				GameObject shot = new GameObject("shot" + i);
				shot.transform.parent = cell.transform;
				if (i < 3)
					frame._shotScoreManager[i] = shot.AddComponent<SingleShotScoreManager>();
				else
					frame._totalShotScoreManager = shot.AddComponent<SingleShotScoreManager>();
			}
			GameObject boardObject = new GameObject("board");
			boardObject.tag = Definitions.SCORE_BOARD_MANAGER_TAG;
			ScoreboardManager board = boardObject.AddComponent<ScoreboardManager>();
			board.NormalBowlingFrameScorePrefab = cell;
			board.LastBowlingFrameScorePrefab = cell;
			ScrollManager scroll = boardObject.AddComponent<ScrollManager>();
			// CreateScore fills board.ScoreManager, which SetItemsScroll then takes, so this order
			// is needed.
			board.CreateScore();
			scroll.SetItemsScroll(board.ScoreManager);

			List<RoundScore> rounds = new List<RoundScore>();
			for (int i = 0; i < 9; i++)
				rounds.Add(new RoundScore(2));
			rounds.Add(new RoundScore(3));
			rounds[0].SetShotScore(0, 10);
			rounds[1].SetShotScore(0, 4);
			rounds[1].SetShotScore(1, 6);
			rounds[2].SetShotScore(0, 0);
			rounds[9].SetShotScore(0, 10);
			rounds[9].SetShotScore(1, 3);
			rounds[9].SetShotScore(2, 7);
			RoundScore.UpdateTotals(rounds);
			// Frame 2 is the current one and has one shot in, so its total is blank; frame 0 is 10
			// + 4 + 6 = 20 and frame 1 is a spare plus 0, so 20 + 10 = 30.
			board.FillAllScores(rounds, 2);

			Assert.Equal("X", board.ScoreManager[0].GetScore(0));
			// A strike's second slot stays empty rather than showing 0.
			Assert.Equal("", board.ScoreManager[0].GetScore(1));
			Assert.Equal("20", board.ScoreManager[0].GetTotalScore());
			Assert.Equal("/", board.ScoreManager[1].GetScore(1));
			Assert.Equal("30", board.ScoreManager[1].GetTotalScore());
			Assert.Equal("0", board.ScoreManager[2].GetScore(0));
			Assert.Equal("", board.ScoreManager[2].GetTotalScore());
			Assert.Equal("X", board.ScoreManager[9].GetScore(0));
			// The tenth frame shows X, then 3, and the 7 after the 3 shows as "/".
			Assert.Equal("/", board.ScoreManager[9].GetScore(2));
			Assert.Equal(2, board.CurrentFrame);

			// Past the five cells in view, the strip scrolls so that the current frame is the last shown.
			board.FillAllScores(rounds, 7);
			// With frame 7 current the strip shifts three cells, from frames 0–4 to frames 3–7,
			// which the assert sees as -3 in x.
			Assert.Equal(-3f, boardObject.transform.position.x, 3);
			// Moving back to frame 0 returns the strip to its start.
			scroll.MoveToCurrentFrame(0);
			Assert.Equal(0f, boardObject.transform.position.x, 3);
		}
	}
	/// <summary>What the gameplay manager does once a shot's scenes are over: the pins are racked again and the next turn set up.</summary>
	static void NextTurn()
	{
		PinManager pins = RegularGameplayManager.Singleton.MyPinManager;
		if (ScoreboardManager.Singleton.IsRoundFinished || RegularGameplayManager.Singleton.CurrentPlayerLastShotResult != Definitions.REGULAR_SHOT_RESULT)
			pins.RestartAllPins();
		pins.RestartCurrentPins();
		// PlayerTurnWillStart takes the place of NextShot's manual round reset, and the asserts
		// show it passes the turn when a frame ends.
		RegularGameplayManager.Singleton.PlayerTurnWillStart(null);
		Engine.RunFrame();
	}

	[Fact]
	public void TwoPlayersTakeTurnsFrameByFrameAndTheGameEndsWithTheLast()
	{
		using (new EngineTestScope())
		{
			Lane();
			RegularGameplayManager manager = RegularGameplayManager.Singleton;
			manager.CreatePlayer(2);
			// With IsSinglePlayer false the turn passes between the two players.
			manager.IsSinglePlayer = false;

			Shoot(All);
			NextTurn();
			// A strike ends player 0's frame, so player 1 is up.
			Assert.Equal(1, manager.CurrentPlayerIndex);
			Assert.Equal(1, manager.GetPlayer(0).PlayerGame.CurrentRound);
			Shoot(1, 2, 3);
			NextTurn();
			// Player 1's first shot was regular, so the turn stays with them for the second.
			Assert.Equal(1, manager.CurrentPlayerIndex);
			Shoot(4);
			NextTurn();
			Assert.Equal(0, manager.CurrentPlayerIndex);
			Assert.Equal(1, manager.GetPlayer(1).PlayerGame.CurrentRound);
			// 3 then 1 is an open frame of 4.
			Assert.Equal(4, manager.GetPlayer(1).PlayerGame.PlayerScores[0].TotalScore);

			// Tenth frames: the first player's end is not the game's end, the last player's is.
			manager.GetPlayer(0).PlayerGame.CurrentRound = 9;
			manager.GetPlayer(1).PlayerGame.CurrentRound = 9;
			Shoot(1);
			NextTurn();
			Shoot(2);
			// Player 0 finishing its tenth does not end the game while player 1 still has its
			// tenth to bowl.
			Assert.True(manager.GetPlayer(0).IsPlayerGameFinished);
			Assert.False(manager.IsGameFinished());
			NextTurn();
			Assert.Equal(1, manager.CurrentPlayerIndex);
			Shoot(1);
			NextTurn();
			Shoot(2);
			Assert.True(manager.IsGameFinished());
		}
	}

	[Fact]
	public void EachKindOfBonusOfTheShotsReachesTheTotalPolarScore()
	{
		using (new EngineTestScope())
		{
			PinManager pins = Lane();
			Player player = RegularGameplayManager.Singleton.CurrentPlayer;
			Game game = player.PlayerGame;

			// As RegularCharacter scores a shot: the pull sets the velocity bonus, the pins are counted, then the bumpers.
			Action<float, int, int[]> shot = (pull, bumperHits, knocked) =>
			{
				// The bonuses of one shot build up in the game until ResetBonus; the pins are
				// counted before AddBumperBonus, which takes the number that fell.
				game.AddVelovityBonus(pull);
				Shoot(knocked);
				game.AddBumperBonus(bumperHits, pins.GetNumberOfPinsDropped());
				game.ResetBonus();
			};

			// A long pull (x5) with a x2 multiplier crate: a strike, then another.
			new GameObject("prize").AddComponent<Multiplier>().AddToPlayerInventory(player);
			shot(6f, 0, All);
			NextShot();
			shot(1f, 0, All);
			NextShot();

			// A 7-10 split on a wide rack, then the spare off the bumpers, pin 7 wobbling over a second before it falls.
			pins.pinSpacing = 2f;
			pins.RestartAllPins();
			Engine.RunFrame();
			shot(1f, 0, new int[] { 1, 2, 3, 4, 5, 6, 8, 9 });
			NextShot();
			// Pin 7 is hit by the character and wobbles for 1.5 seconds before the spare shot,
			// which is expected to earn the tip-it bonus for one pin.
			GameObject.Find("pin_7").GetComponent<Pin>().OnCollisionWithCharacter(false);
			Engine.RunSeconds(1.5f);
			// Two bumper hits on the spare, worth 2 x BONUS_PER_BUMPER_HIT.
			shot(1f, 2, new int[] { 7, 10 });

			Dictionary<string, int> details = game.GetTotalPolarScore();
			Assert.Equal(5000 + 1000 + 800 + 200, details["velocityMultiplier"]);
			Assert.Equal(1000, details["multiplier"]);
			Assert.Equal(5000 + 10000, details["strikeBonus"]);
			Assert.Equal(2000, details["spareBonus"]);
			Assert.Equal(Game.BONUS_PER_TIP_TI_PIN, details["tipItBonus"]);
			Assert.Equal(2 * Game.BONUS_PER_BUMPER_HIT, details["bumperBonus"]);
			// GetTotalPolarScoreBonus gives the same figure as the details' totalScore.
			Assert.Equal(27000, details["totalScore"]);
			Assert.Equal(27000, game.GetTotalPolarScoreBonus());
		}
	}
	[Fact]
	public void TheSpareBonusTierComesFromTheSpreadOfThePinsLeftStanding()
	{
		using (new EngineTestScope())
		{
			PinManager pins = Lane();
			// A 7-10 split on a rack one unit between pins: each pin stands 1.5 from their middle, so the spare earns 2000.
			pins.pinSpacing = 1f;
			pins.RestartAllPins();
			Engine.RunFrame();
			Shoot(1, 2, 3, 4, 5, 6, 8, 9);
			NextShot();
			Shoot(7, 10);
			Assert.Equal(2000, CurrentGame.GetTotalPolarScore()["spareBonus"]);
		}
	}

	[Fact]
	public void AStrikeShowsItsScreenThenAFullRackAndTheCutScene()
	{
		using (new EngineTestScope())
		{
			Lane();
			MenuManager.saveScreen = MenuManager.Screens.INGAME_REGULAR;
			MenuManager menu = new GameObject("pb_menu_manager_pf").AddComponent<MenuManager>();
			menu.screens = new PolarBowlerMenuScreen[(int)MenuManager.Screens.GAME_CENTER_SCREEN + 1];
			menu.screens[(int)MenuManager.Screens.INGAME_REGULAR] = Engine.NewPrefab("pb_ingame_regular_animation").AddComponent<PolarBowlerMenuScreen>();
			menu.screens[(int)MenuManager.Screens.STRIKE_SCREEN] = Engine.NewPrefab("pb_strike_animation").AddComponent<SpareStrikeScreen>();
			menu.screens[(int)MenuManager.Screens.CUT_SCENE_SCREEN] = Engine.NewPrefab("pb_cut_scene_animation").AddComponent<PolarBowlerMenuScreen>();
			Engine.RunFrame();

			Shoot(All);
			// Ending the turn after a strike starts the scenes: at 1.6 seconds the strike screen
			// is up, and by 4.1 seconds it is gone, the cut scene is on and the rack is full
			// again.
			RegularGameplayManager.Singleton.PlayerTurnDidEnd(false, null);
			Engine.RunSeconds(1.6f);
			Assert.NotNull(GameObject.Find("pb_strike_animation"));
			Engine.RunSeconds(2.5f);
			Assert.Null(GameObject.Find("pb_strike_animation"));
			Assert.NotNull(GameObject.Find("pb_cut_scene_animation"));
			Assert.Equal(10, GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG).Length);
			Assert.Equal(0, RegularGameplayManager.Singleton.MyPinManager.GetNumberOfPinsDropped());
			Assert.Empty(Engine.Exceptions);
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;   // the menu starts there in the next game
		}
	}

	/// <summary>A menu manager showing the in-game screen, whose other screens are plain prefabs.</summary>
	static RegularGameplayManager InGameMenu(params MenuManager.Screens[] screens)
	{
		// Set before the manager's first frame so it opens on the in-game screen; callers set it
		// back to MAIN_MENU.
		MenuManager.saveScreen = MenuManager.Screens.INGAME_REGULAR;
		MenuManager menu = new GameObject("pb_menu_manager_pf").AddComponent<MenuManager>();
		menu.screens = new PolarBowlerMenuScreen[(int)MenuManager.Screens.GAME_CENTER_SCREEN + 1];
		menu.screens[(int)MenuManager.Screens.INGAME_REGULAR] = Engine.NewPrefab("pb_ingame_regular_animation").AddComponent<PolarBowlerMenuScreen>();
		foreach (MenuManager.Screens screen in screens)
		{
			// Each extra screen is a bare prefab named "pb_" plus the enum name.
			menu.screens[(int)screen] = Engine.NewPrefab("pb_" + screen).AddComponent<PolarBowlerMenuScreen>();
		}
		Engine.RunFrame();
		return RegularGameplayManager.Singleton;
	}

	[Fact]
	public void TheBearReturnDuringTheTutorialGoesOnToTheNextTurnWithNoBowlerInTheScene()
	{
		using (new EngineTestScope())
		{
			Lane();
			RegularGameplayManager manager = InGameMenu();
			Assert.NotEqual(TutorialManager.TUTORIAL_STEPS.FISNISHED_STEP, TutorialManager.Singleton.CurrentPhase);
			// A strike result before the bear return during the tutorial; with no bowler in the
			// scene, the scene is expected to leave the result as a regular shot.
			manager.CurrentPlayerLastShotResult = Definitions.STRIKE_SHOT_RESULT;
			manager.StartBearReturnScene();
			Assert.Equal(Definitions.REGULAR_SHOT_RESULT, manager.CurrentPlayerLastShotResult);
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
		}
	}

	[Fact]
	public void AFinishedGameShowsItsScorecardWithNoScoreboardOverIt()
	{
		using (new EngineTestScope())
		{
			Lane();
			// A renderer on the scoreboard lets the test see it switched off when the scorecard
			// comes up.
			MeshRenderer board = ScoreboardManager.Singleton.gameObject.AddComponent<MeshRenderer>();
			RegularGameplayManager manager = InGameMenu(MenuManager.Screens.SINGLE_SCORECARD);
			CurrentGame.CurrentRound = 9;
			Shoot(1);
			NextShot();
			Shoot(2);
			Assert.True(manager.IsGameFinished());
			Assert.NotNull(manager.MenuController);   // as the shot's scenes have used it
			// Called directly, as at the end of the bear return scene; with the game over it opens
			// the single scorecard.
			manager.BearReturnSceneEnded();
			Assert.Equal(MenuManager.Screens.SINGLE_SCORECARD, MenuManager.saveScreen);
			Assert.False(board.enabled);
			MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;
		}
	}

	[Fact]
	public void EachSnowShotMarksOnlyThePinItIsFiredAt()
	{
		using (new EngineTestScope())
		{
			Lane();
			GameObject ball = Engine.NewPrefab("snow_ball");
			ball.AddComponent<Rigidbody>();
			GameObject bear = new GameObject("bear");
			Character character = bear.AddComponent<Character>();
			character.gunPosition = bear.transform;
			SnowBallThrowPowerUp snowBallThrow = new GameObject("throw").AddComponent<SnowBallThrowPowerUp>();
			SnowGunPowerUp snowGun = new GameObject("gun").AddComponent<SnowGunPowerUp>();
			snowBallThrow.snowBall = snowGun.snowBall = ball.AddComponent<SnowBallBullet>();
			snowBallThrow._mainCaracter = snowGun._mainCaracter = character;
			// Counts the pins marked Shooted; each shot must add exactly one.
			Func<int> marked = () => Array.FindAll(GameObject.FindGameObjectsWithTag(Definitions.PIN_TAG), pin => pin.GetComponent<Pin>().Shooted).Length;

			// In front of the rack the throw aims at the farthest pin, and sees the nearer ones first.
			snowBallThrow.Shoot();
			Assert.Equal(1, marked());
			// Behind the rack, facing it, the gun aims at the nearest, and sees the farther ones first.
			bear.transform.position = new Vector3(0, 0, 30);
			// Turned 180 degrees about y, the bear at z 30 faces back toward the rack at z 10.
			bear.transform.rotation = Quaternion.Euler(0, 180, 0);
			snowGun.Shoot();
			Assert.Equal(2, marked());
		}
	}
}
