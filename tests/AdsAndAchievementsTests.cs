using System;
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
}
