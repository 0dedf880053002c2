using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System;

/// <summary>
/// GameCenterWrapper on the engine's Social API: the platform's game service (Game Center or
/// the Android one) with its signed-in local player.
/// </summary>
public class SocialGameCenterWrapper : GameCenterWrapper
{
	public string GetPlayerAlias()
	{
		return Social.localUser.authenticated ? Social.localUser.userName : string.Empty;
	}

	public void AuthenticatePlayer(Action<bool> callback)
	{
		Social.localUser.Authenticate(callback);
	}

	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	public bool IsPlayerAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	/// <summary>
	/// Signing in to the game service goes through its servers.
	/// </summary>
	public bool IsInternetConnectionRequired()
	{
		return true;
	}

	public void RegisterAchievementProgressToServer(string achievementID, int progress, Action<bool> callback)
	{
		Social.ReportProgress(achievementID, progress, callback);
	}

	public void ReportLeaderboardScore(string leaderboardId, long score, Action<bool> callback)
	{
		Social.ReportScore(score, leaderboardId, callback);
	}

	public void ReportLeaderboardScore(string leaderboardId, long score)
	{
		Social.ReportScore(score, leaderboardId, delegate(bool success) {
			if(!success)
				Debug.Log("Could not report the score " + score + " to " + leaderboardId);
		});
	}

	public void ResetOnlineAchievements(Action<bool> callback)
	{
		GameCenterPlatform.ResetAllAchievements(callback);
	}
}
