using UnityEngine;

/// <summary>
/// Shared helpers: debug-build logging, the internet check, the supported languages and showing or hiding an
/// object's renderers.
/// </summary>
public static class PolarBowlerUtils
{
	// The languages the game ships texts for (Resources/Localization/<language>).
	private static readonly string[] SUPPORTED_LANGUAGES = { "English", "Spanish" };

	public static void PrintMessage(string message)
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log(message);
		}
	}

	public static void PrintWarning(string message)
	{
		if(Debug.isDebugBuild)
		{
			Debug.LogWarning(message);
		}
	}

	public static void PrintError(string message)
	{
		Debug.LogError(message);
	}

	public static bool InternetConnectionAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// The name is a SystemLanguage name, as Application.systemLanguage.ToString() gives it.
	/// </summary>
	public static bool IsLanguageSupported(string language)
	{
		return System.Array.IndexOf(SUPPORTED_LANGUAGES, language) >= 0;
	}

	public static void SetVisible(GameObject target, bool visible)
	{
		MenuManager.SetVisible(target, visible);
	}
}
