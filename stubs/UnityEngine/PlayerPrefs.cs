// Stand-in for the Unity engine's PlayerPrefs: typed key/value pairs kept in one file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		/// <summary>Drops the values held in memory: the next call reads the file again.</summary>
		internal static void ClearCache() { values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) values = Read();
				return values;
			}
		}

		// One line per key: kind (i, f or s), tab, escaped key, tab, escaped value.
		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> read = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return read;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				string text = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i") read[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") read[key] = float.Parse(text, CultureInfo.InvariantCulture);
				else read[key] = text;
			}
			return read;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				if (pair.Value is float) text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(text)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each set writes the whole file straight away in this stub, whereas Unity keeps
			// changes in memory and writes them to disk only on Save or when the application
			// quits.
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			// Deleting also writes the file at once here, where Unity waits for Save or quitting.
			if (Values.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
