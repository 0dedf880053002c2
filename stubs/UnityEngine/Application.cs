// Stand-in for the Unity engine's Application: platform, language and data folder from settings, level loading, OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
	public static partial class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get; private set; }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }

		/// <summary>From the PERSISTENT_DATA_PATH setting; a folder under the user's local data otherwise.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>From the UNITY_PLATFORM setting (a RuntimePlatform name), Android by default.</summary>
		public static RuntimePlatform platform { get { return Setting("UNITY_PLATFORM", RuntimePlatform.Android); } }

		/// <summary>From the UNITY_SYSTEM_LANGUAGE setting (a SystemLanguage name), English by default.</summary>
		public static SystemLanguage systemLanguage { get { return Setting("UNITY_SYSTEM_LANGUAGE", SystemLanguage.English); } }

		static T Setting<T>(string name, T fallback) where T : struct
		{
			T value;
			string text = Environment.GetEnvironmentVariable(name);
			return !string.IsNullOrEmpty(text) && Enum.TryParse(text, true, out value) ? value : fallback;
		}

		/// <summary>Whether this machine has a network interface up (no mobile network here).</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
					? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		/// <summary>Loads a level registered with Engine.RegisterScene: at the end of the frame when called during one.</summary>
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void LoadLevel(int index)
		{
			string name = Engine.LevelName(index);
			if (name == null) Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
			else Engine.LoadLevel(name);
		}

		/// <summary>No browser here: prints the address.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		internal static void BeginLoad(int index, string name)
		{
			isLoadingLevel = true;
			loadedLevel = index;
			loadedLevelName = name;
		}

		internal static void EndLoad() { isLoadingLevel = false; }

		internal static void ResetState()
		{
			isLoadingLevel = false;
			loadedLevel = 0;
			loadedLevelName = null;
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, LinuxPlayer = 13, FlashPlayer = 15,
		WP8Player = 20, MetroPlayerX86 = 21
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown,
		Hungarian = Hugarian
	}

	public static partial class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	/// <summary>Stand-in for the device: Vibrate prints a line.</summary>
	public static partial class Handheld
	{
		public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
	}
}
