// Stand-in for the Unity engine's GUIText: a line of text shown on screen; here only the string is kept.
namespace UnityEngine
{
	public partial class GUIText : Behaviour
	{
		[SerializeField]
		private string _text = string.Empty;

		public string text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
