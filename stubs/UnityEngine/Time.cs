// Stand-in for the Unity engine's Time: game time that advances by a fixed step each frame, scaled by timeScale.
namespace UnityEngine
{
	public static partial class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }

		static Time() { ResetClock(); }

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void BeginFrame(float step)
		{
			frameCount++;
			realtimeSinceStartup += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}
}
