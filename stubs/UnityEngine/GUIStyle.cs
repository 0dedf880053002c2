// Stand-in for the Unity engine's GUIStyle: how a GUI control would be drawn; nothing is drawn.
namespace UnityEngine
{
	public partial class GUIStyle
	{
	}
}
