// Stand-in for the engine's UnityEngine.SocialPlatforms types: the local player of the Social stand-in and the achievement reset.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	/// <summary>
	/// The one player of this machine. The name comes from the SOCIAL_USER_NAME setting, else the
	/// name of the user running the program.
	/// </summary>
	public class LocalUser : ILocalUser
	{
		private bool _authenticated;
		private string _userName = string.Empty;

		public bool authenticated
		{
			get { return _authenticated; }
		}

		public string userName
		{
			get { return _userName; }
		}

		public string id
		{
			get { return _authenticated ? "local:" + _userName : "0"; }
		}

		public void Authenticate(Action<bool> callback)
		{
			string name = Environment.GetEnvironmentVariable("SOCIAL_USER_NAME");
			if(string.IsNullOrEmpty(name))
				name = Environment.UserName;
			_userName = name;
			_authenticated = true;
			Debug.Log("Social: " + _userName + " signed in");
			if(callback != null)
				callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// Forgets the achievement progress reported by the signed-in player.
		/// </summary>
		public static void ResetAllAchievements(Action<bool> callback)
		{
			bool success = Social.localUser.authenticated;
			if(success)
			{
				Social.ClearAchievements();
				Debug.Log("Social: achievements reset for " + Social.localUser.userName);
			}
			if(callback != null)
				callback(success);
		}
	}
}
