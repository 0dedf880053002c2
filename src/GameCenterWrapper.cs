using UnityEngine;
using System;

/// <summary>
/// This is a convenience game center wrapper. All of the gameplay logic that deals with game center is executed through
/// this class instead of directly interacting with game center. This is to lower the coupling of the game to a concrete implementation of game
/// center.
/// </summary>
public interface GameCenterWrapper
{
	/// <summary>
	/// Gets the name of the player name. Empty string will be returned if the player is not logged in to game center.
	/// </summary>
	/// <returns>The player alias.</returns>
	string GetPlayerAlias();
	
	/// <summary>
	/// Tries the authenticate a player.
	/// </summary>
	/// <param name="callback">Callback that sends back a result.</param>
	void AuthenticatePlayer(Action<bool> callback);
	
	/// <summary>
	/// Show the default achivements UI.
	/// </summary>
	void ShowAchievementsUI();
	
	/// <summary>
	/// Checks if a player has been authenticated.
	/// </summary>
	/// <returns><c>true</c>, if player authenticated, <c>false</c> otherwise.</returns>
	bool IsPlayerAuthenticated();
	
	/// <summary>
	/// Determines whether an internet connection is required by the game center implementation.
	/// </summary>
	/// <returns><c>true</c> if internet connection is required otherwise, <c>false</c>.</returns>
	bool IsInternetConnectionRequired();
	
	/// <summary>
	/// Registers achievement progress to the server.
	/// </summary>
	/// <param name="achievementID">The achievement ID.</param>
	/// <param name="progress">The progress.</param>
	/// <param name="callback">The callback giving the result.</param>
	void RegisterAchievementProgressToServer(string achievementID, int progress, Action<bool> callback);
	
	/// <summary>
	/// Reports the leaderboard score to game center.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard id object.</param>
	/// <param name="score">Score.</param>
	/// <param name="callback">Callback.</param>
	void ReportLeaderboardScore (string leaderboardId, long score, Action<bool> callback);
	
	/// <summary>
	/// Reports the leaderboard score to game center without using a callback.
	/// </summary>
	/// <param name="leaderboardId">Leaderboard id.</param>
	/// <param name="score">Score.</param>
	void ReportLeaderboardScore (string leaderboardId, long score);
	
	/// <summary>
	/// Resets all achievements online.
	/// </summary>
	/// <param name="callback">Callback.</param>
	void ResetOnlineAchievements (Action<bool> callback);
}
