using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsAndAchievementsTests : IDisposable
{
	readonly EngineTestScope _scope = new EngineTestScope();

	public void Dispose()
	{
		_scope.Dispose();
	}

	// Each frame played, as RegularCharacter.Restore counts it and asks for the next ad.
	static void PlayFrames(int frames)
	{
		// The counter is static, so each call carries on from wherever the test left it, and the
		// ad check runs once per added frame.
		for (int i = 0; i < frames; i++)
		{
			++AddSystemManager.currentFramesPlayer;
			AddSystemManager.Singleton.CheckForNextAd();
		}
	}

	[Fact]
	public void AdShowsAfterItsFramesUnlessTurnedOffOrRemoved()
	{
		// The counter is reset because it is static and another test may have moved it. With a
		// limit of 3, an ad is expected at frame 3 and again at frame 6, one for every three
		// frames played.
		AddSystemManager.currentFramesPlayer = 0;
		PlayerPrefs.SetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY, 3);
		int shown = AdService.AdsShown;

		PlayFrames(2);
		Assert.Equal(shown, AdService.AdsShown);
		PlayFrames(1);
		Assert.Equal(shown + 1, AdService.AdsShown);
		Assert.False(AddSystemManager.Singleton.StopDrag);
		PlayFrames(3);
		Assert.Equal(shown + 2, AdService.AdsShown);

		// Frames keep counting, but either the no-ads value or the REMOVE_ADS flag must keep the
		// ad count where it was.
		PlayerPrefs.SetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY, Definitions.NO_ADS_SHOULD_BE_SHOWN);
		PlayFrames(5);
		Assert.Equal(shown + 2, AdService.AdsShown);

		PlayerPrefs.SetInt(Definitions.SHOW_ADS_BEFORE_FRAMES_SAVE_KEY, 3);
		PlayerPrefs.SetInt(Definitions.REMOVE_ADS, 1);
		PlayFrames(5);
		Assert.Equal(shown + 2, AdService.AdsShown);
	}

	[Fact]
	public void AchievementProgressIsSavedShownAndReportedOnce()
	{
		Social.Reset();
		AchievementManager manager = AchievementManager.Instance;
		manager.LoadAllAchievements();
		manager.LoadPlayerData();
		// The console is captured so the Social and Analytics lines printed while reporting can be
		// counted. The finally puts the real writer back even when an assert fails.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			// Signed out, the progress is kept but not reported; signing in sends what is pending.
			Assert.True(manager.RegisterAchievementProgress("first_spare", 50));
			Assert.Equal(0, Social.GetReportedProgress("first_spare"));
			GameCenterWrapperFactory.GetInstanceForCurrentDevice().AuthenticatePlayer(success => { });
			manager.SynchronizePlayerData();
			Assert.Equal(50, Social.GetReportedProgress("first_spare"));

			// Registering 120 is accepted, yet the reported value later is 100, so progress stops
			// at 100. Registering 100 again is then no gain and returns false.
			Assert.True(manager.RegisterAchievementProgress("first_spare", 120));
			Assert.False(manager.RegisterAchievementProgress("first_spare", 100));
			manager.SynchronizePlayerData();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(100, Social.GetReportedProgress("first_spare"));
		// Splitting on the report text gives one more piece than there are matches. The test
		// expects exactly two reports: 50 after signing in and 100 after the second sync, and none
		// for the refused 100.
		Assert.Equal(2, output.ToString().Split("Social: achievement first_spare progress").Length - 1);
		Assert.Contains("Analytics: ", output.ToString());

		// The banner is expected one frame later with the achievement's title, and gone within
		// four seconds.
		Engine.RunFrame();
		Assert.Equal("Spare", GameObject.Find("AchievementBanner").GetComponent<BELVONIAText>().Text);
		Engine.RunSeconds(4f);
		Assert.Null(GameObject.Find("AchievementBanner"));

		// Restart reads PlayerPrefs back from the scope's file. An achievement never touched, like
		// turkey, loads at 0.
		_scope.Restart();
		manager.LoadPlayerData();
		Assert.Equal(100, manager.PlayerAchievements["first_spare"].Progress);
		Assert.True(manager.PlayerAchievements["first_spare"].Reported);
		Assert.Equal(0, manager.PlayerAchievements["turkey"].Progress);
	}

	[Fact]
	public void ProgressAfterAnOnlineResetDoesNotSaveTheOldProgressBack()
	{
		Social.Reset();
		AchievementManager manager = AchievementManager.Instance;
		manager.LoadAllAchievements();
		manager.LoadPlayerData();
		GameCenterWrapperFactory.GetInstanceForCurrentDevice().AuthenticatePlayer(success => { });
		// Turkey's 66 is set before the reset. The later save of first_spare must not write it
		// back, so after a restart only the new 50 remains.
		Assert.True(manager.RegisterAchievementProgress("turkey", 66));
		manager.ResetAchievements();
		Assert.True(manager.RegisterAchievementProgress("first_spare", 50));

		_scope.Restart();
		manager.LoadPlayerData();
		Assert.Equal(0, manager.PlayerAchievements["turkey"].Progress);
		Assert.Equal(50, manager.PlayerAchievements["first_spare"].Progress);
	}

	[Fact]
	public void AchievementCheckerTurnsFramesEventsAndCountersIntoProgress()
	{
		AchievementManager manager = AchievementManager.Instance;
		manager.LoadAllAchievements();
		manager.LoadPlayerData();
		RegularGameplayManager.Singleton.CreatePlayer(1);
		Game game = RegularGameplayManager.Singleton.CurrentPlayer.PlayerGame;
		RegularCharacter bear = new GameObject("bear").AddComponent<RegularCharacter>();
		AchievementChecker checker = new AchievementChecker();
		checker.MainCharacter = bear;
		Func<string, int> progress = id => manager.PlayerAchievements[id].Progress;

		// A tenth frame of X, 0, /: after the gutter ball the rack is not fresh, so the last ball is a spare.
		game.PlayerScores[9].SetShotScore(0, 10);
		game.PlayerScores[9].SetShotScore(1, 0);
		game.PlayerScores[9].SetShotScore(2, 10);
		// Check takes the frame index and the count of balls thrown in that frame, as every call
		// here uses it; this call covers frame 9 with three balls.
		checker.Check(9, 3);
		Assert.Equal(0, progress("first_strike"));
		Assert.Equal(100, progress("first_spare"));

		// Two strikes: two thirds of a turkey, two of the twelve strikes of a perfect game.
		game.PlayerScores[0].SetShotScore(0, 10);
		game.PlayerScores[1].SetShotScore(0, 10);
		// The expected values are whole percentages cut down, not rounded: 2 of 3 strikes is 66.7,
		// giving 66, and 2 of 12 is 16.7, giving 16.
		checker.Check(1, 1);
		Assert.Equal(100, progress("first_strike"));
		Assert.Equal(66, progress("turkey"));
		Assert.Equal(16, progress("perfect_game"));

		// Eight leaving the 7-10 split is no spare; the two others are, and the split is picked up.
		game.PlayerScores[2].SetShotScore(0, 8);
		// The split event is added while frame 2 holds 8 after its first ball. The split only
		// counts once the second ball clears the other two pins.
		bear.AddEvent(Character.GameEvent.SPLIT_7_10);
		checker.Check(2, 1);
		Assert.Equal(0, progress("split_7_10"));
		game.PlayerScores[2].SetShotScore(1, 2);
		bear.AddEvent(Character.GameEvent.FALL_IN_GUTTER);
		// Four popped balloons against a goal of ten give the expected 40 for balloons_10.
		PlayerPrefs.SetInt(Definitions.POPPED_BALLONS_KEY, 4);
		checker.Check(2, 2);
		Assert.Equal(100, progress("split_7_10"));
		Assert.Equal(100, progress("gutter"));
		Assert.Equal(1, PlayerPrefs.GetInt(Definitions.HAS_FALLEN_IN_GUTTER_KEY));
		Assert.Equal(40, progress("balloons_10"));
		Assert.Equal(0, progress("first_game"));
	}

	[Fact]
	public void AFinishedGameShowsTheScorecardReportsTheScoresAndSendsItsEndEvents()
	{
		Social.Reset();
		GameCenterWrapperFactory.GetInstanceForCurrentDevice().AuthenticatePlayer(success => { });
		GameObject board = new GameObject("board");
		board.tag = Definitions.SCORE_BOARD_MANAGER_TAG;
		board.AddComponent<ScoreboardManager>();
		MenuManager menu = new GameObject("pb_menu_manager_pf").AddComponent<MenuManager>();
		// The array is sized so every screen index up to GAME_CENTER_SCREEN fits. Only the return
		// and single-scorecard screens are filled.
		menu.screens = new PolarBowlerMenuScreen[(int)MenuManager.Screens.GAME_CENTER_SCREEN + 1];
		menu.screens[(int)MenuManager.Screens.RETURN_SCREEN] = Engine.NewPrefab("pb_return_animation").AddComponent<PolarBowlerMenuScreen>();
		menu.screens[(int)MenuManager.Screens.SINGLE_SCORECARD] = Engine.NewPrefab("pb_single_scorecard_animation").AddComponent<PolarBowlerMenuScreen>();

		RegularGameplayManager gameplay = RegularGameplayManager.Singleton;
		gameplay.CreatePlayer(1);
		gameplay.GameType = "sp";
		gameplay.NumberOfGutters = 2;
		gameplay.CrateDropped = 3;
		Game game = gameplay.CurrentPlayer.PlayerGame;
		// Ten frames of 3 and 4 add up to 70, the bowling score the leaderboard is expected to
		// receive.
		for (int round = 0; round < 10; round++)
		{
			game.PlayerScores[round].SetShotScore(0, 3);
			game.PlayerScores[round].SetShotScore(1, 4);
		}
		RoundScore.UpdateTotals(game.PlayerScores);
		game.CurrentRound = 9;
		// With these bonus calls, the polar bonus expected in the stats line and on the polar
		// leaderboard is 700.
		game.CalculateAllBonus(7);
		game.AddBumperBonus(0, 7);
		gameplay.CurrentPlayer.IsPlayerGameFinished = true;
		gameplay.MenuController.Goto(MenuManager.Screens.RETURN_SCREEN);

		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			gameplay.BearReturnSceneEnded();
		}
		finally
		{
			Console.SetOut(console);
		}
		string log = output.ToString();
		// Each assert looks for one analytics line built from the Definitions names and the values
		// set above: game type sp, two gutters, three crates and no boost used.
		Assert.Contains(" " + Definitions.GAME_SESSION + " " + Definitions.END + " gameType=sp endType=fin", log);
		Assert.Contains(" " + Definitions.GAME_STATS + " sp round=9 polarBonus=700 gutters=2", log);
		Assert.Contains(" " + Definitions.ITEM_DROP + " " + Definitions.CRATE + " gameType=sp count=3", log);
		Assert.Contains(" " + Definitions.ITEM_USED + " " + Definitions.BOOST + " gameType=sp count=0", log);
		Assert.Equal(70, Social.GetReportedScore(Definitions.ANDROID_BOWLING_SCORE_LEADERBOARD_ID));
		Assert.Equal(700, Social.GetReportedScore(Definitions.ANDROID_POLAR_SCORE_LEADERBOARD_ID));
		Engine.RunFrame();
		Assert.Equal("pb_single_scorecard_animation", ((PolarBowlerMenuScreen)UnityEngine.Object.FindObjectOfType(typeof(PolarBowlerMenuScreen))).name);
		Assert.Equal(1, PlayerPrefs.GetInt(Definitions.COMPLETED_GAMES_KEY));
		Assert.Empty(Engine.Exceptions);
		MenuManager.saveScreen = MenuManager.Screens.MAIN_MENU;   // the menu starts there in the next game
	}
}
