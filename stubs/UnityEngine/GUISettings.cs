// Stand-in for the Unity engine's GUISettings: the text cursor colour of a skin.
namespace UnityEngine
{
	public partial class GUISettings
	{
		public Color cursorColor = Color.white;
	}
}
