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
		for (int i = 0; i < frames; i++)
		{
			++AddSystemManager.currentFramesPlayer;
			AddSystemManager.Singleton.CheckForNextAd();
		}
	}

	[Fact]
	public void AdShowsAfterItsFramesUnlessTurnedOffOrRemoved()
	{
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

			Assert.True(manager.RegisterAchievementProgress("first_spare", 120));
			Assert.False(manager.RegisterAchievementProgress("first_spare", 100));
			manager.SynchronizePlayerData();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(100, Social.GetReportedProgress("first_spare"));
		Assert.Equal(2, output.ToString().Split("Social: achievement first_spare progress").Length - 1);
		Assert.Contains("Analytics: ", output.ToString());

		Engine.RunFrame();
		Assert.Equal("Spare", GameObject.Find("AchievementBanner").GetComponent<BELVONIAText>().Text);
		Engine.RunSeconds(4f);
		Assert.Null(GameObject.Find("AchievementBanner"));

		_scope.Restart();
		manager.LoadPlayerData();
		Assert.Equal(100, manager.PlayerAchievements["first_spare"].Progress);
		Assert.True(manager.PlayerAchievements["first_spare"].Reported);
		Assert.Equal(0, manager.PlayerAchievements["turkey"].Progress);
	}
}
