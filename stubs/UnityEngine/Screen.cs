// Stand-in for the Unity engine's Screen: a fixed resolution that the Player or a test sets.
namespace UnityEngine
{
	public static partial class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }

		static Screen() { SetResolution(1024, 768, true); }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
