// Stand-in for the engine's Social API: one local player signs in; reported scores and achievement progress are kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static partial class Social
	{
		private static LocalUser _localUser = new LocalUser();
		private static Dictionary<string, double> _achievementProgress = new Dictionary<string, double>();
		private static Dictionary<string, long> _scores = new Dictionary<string, long>();

		public static ILocalUser localUser
		{
			get { return _localUser; }
		}

		/// <summary>
		/// Keeps the highest progress reported for each achievement; fails when nobody is signed in.
		/// </summary>
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool success = _localUser.authenticated;
			if(success)
			{
				double kept;
				if(!_achievementProgress.TryGetValue(achievementID, out kept) || kept < progress)
					_achievementProgress[achievementID] = progress;
				Debug.Log("Social: achievement " + achievementID + " progress " + progress + " reported for " + _localUser.userName);
			}
			else
			{
				Debug.Log("Social: achievement " + achievementID + " not reported, no player signed in");
			}
			if(callback != null)
				callback(success);
		}

		/// <summary>
		/// Keeps the best score reported to each leaderboard; fails when nobody is signed in.
		/// </summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool success = _localUser.authenticated;
			if(success)
			{
				long kept;
				if(!_scores.TryGetValue(board, out kept) || kept < score)
					_scores[board] = score;
				Debug.Log("Social: score " + score + " reported to " + board + " for " + _localUser.userName);
			}
			else
			{
				Debug.Log("Social: score " + score + " to " + board + " not reported, no player signed in");
			}
			if(callback != null)
				callback(success);
		}

		/// <summary>
		/// The achievements UI: prints the progress kept for each achievement.
		/// </summary>
		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements of " + _localUser.userName + " (" + _achievementProgress.Count + ")");
			foreach(KeyValuePair<string, double> pair in _achievementProgress)
				Debug.Log("Social:   " + pair.Key + " " + pair.Value + "%");
		}

		/// <summary>
		/// Progress kept for an achievement, 0 when none was reported.
		/// </summary>
		public static double GetReportedProgress(string achievementID)
		{
			double kept;
			return _achievementProgress.TryGetValue(achievementID, out kept) ? kept : 0;
		}

		/// <summary>
		/// Best score kept for a leaderboard, 0 when none was reported.
		/// </summary>
		public static long GetReportedScore(string board)
		{
			long kept;
			return _scores.TryGetValue(board, out kept) ? kept : 0;
		}

		internal static void ClearAchievements()
		{
			_achievementProgress.Clear();
		}

		/// <summary>
		/// Signs the player out and forgets everything reported (a new run of the service).
		/// </summary>
		public static void Reset()
		{
			_localUser = new LocalUser();
			_achievementProgress.Clear();
			_scores.Clear();
		}
	}
}
