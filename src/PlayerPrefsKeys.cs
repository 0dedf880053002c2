using UnityEngine;

/// <summary>
/// Keys of the control settings kept in PlayerPrefs, and saving helpers that write them to disk at once.
/// </summary>
public static class PlayerPrefsKeys
{
	public static string SLIDE_STEER_POWER_KEY = "SlideSteerPower";
	public static string TAP_STEER_POWER_KEY = "TapSteerPower";
	public static string TILT_STEER_POWER_KEY = "TiltSteerPower";
	public static string SELECTED_CONTROL_KEY = "SelectedControl";

	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static void SaveFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.Save();
	}
}
