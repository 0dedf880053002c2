// Stand-in for the analytics SDK of the WildTangent.Analytics namespace: keeps the session's names and prints each event.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace WildTangent.Analytics
{
	public static class AnalyticsSession
	{
		private static string _gameName;

		public static bool IsStarted
		{
			get { return _gameName != null; }
		}

		public static void Start(string partnerName, string siteName, string gameName, IDictionary<string, string> deviceInfo)
		{
			_gameName = gameName;
			Debug.Log("Analytics: session " + partnerName + "/" + siteName + "/" + gameName + Format(deviceInfo));
		}

		/// <summary>
		/// Prints one event; events sent before the session starts are dropped.
		/// </summary>
		public static void LogEvent(string eventName, string action, IDictionary<string, string> parameters)
		{
			if(!IsStarted)
			{
				Debug.Log("Analytics: event " + eventName + " dropped, no session");
				return;
			}
			Debug.Log("Analytics: " + _gameName + " " + eventName + " " + action + Format(parameters));
		}

		public static void End()
		{
			if(IsStarted)
				Debug.Log("Analytics: session " + _gameName + " ended");
			_gameName = null;
		}

		private static string Format(IDictionary<string, string> parameters)
		{
			StringBuilder text = new StringBuilder();
			if(parameters != null)
			{
				foreach(KeyValuePair<string, string> pair in parameters)
					text.Append(" ").Append(pair.Key).Append("=").Append(pair.Value);
			}
			return text.ToString();
		}
	}
}
