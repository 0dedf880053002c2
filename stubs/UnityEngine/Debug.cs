// Stand-in for the Unity engine's Debug: log lines on standard output.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		/// <summary>A release build: the scripts' debug-only logging stays off.</summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }

		/// <summary>No renderer: debug rays draw nothing.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
