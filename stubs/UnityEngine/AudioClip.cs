// Stand-in for the Unity engine's AudioClip: no sound data, only a length in seconds (placeholder files get a fixed one).
namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		// Length of a clip loaded from a blank placeholder file.
		public const float PLACEHOLDER_LENGTH = 0.5f;

		[SerializeField] private float _length = PLACEHOLDER_LENGTH;

		public float length
		{
			get { return _length; }
		}
	}
}
