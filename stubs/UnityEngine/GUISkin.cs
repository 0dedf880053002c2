// Stand-in for the Unity engine's GUISkin: the look of the GUI controls, here only its settings.
namespace UnityEngine
{
	public partial class GUISkin : ScriptableObject
	{
		private GUISettings _settings = new GUISettings();

		public GUISettings settings
		{
			get { return _settings; }
		}
	}
}
