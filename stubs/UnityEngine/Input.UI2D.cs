// Stand-in for the Unity engine's keyboard text input (added to Input by the GUI area): the characters typed since the GUI last read them.
namespace UnityEngine
{
	public static partial class Input
	{
		/// <summary>Set by the Player or a test; a focused GUI text field takes the characters and empties it.</summary>
		public static string inputString { get; set; } = string.Empty;
	}
}
