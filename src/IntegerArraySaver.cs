using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of ints in one PlayerPrefs key, as comma separated text.
/// </summary>
public static class IntegerArraySaver
{
	private const char SEPARATOR = ',';

	public static void AddIntToPlayerPrefsKey(string key, int value)
	{
		string saved = PlayerPrefs.GetString(key, "");
		PlayerPrefs.SetString(key, saved.Length == 0 ? value.ToString() : saved + SEPARATOR + value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Empty when the key was never written.
	/// </summary>
	public static int[] RetrieveArrayFromPlayerPrefsKey(string key)
	{
		List<int> values = new List<int>();
		foreach(string item in PlayerPrefs.GetString(key, "").Split(SEPARATOR))
		{
			int value;
			if(int.TryParse(item, out value))
			{
				values.Add(value);
			}
		}
		return values.ToArray();
	}
}
