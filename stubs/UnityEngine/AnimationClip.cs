// Stand-in for the Unity engine's AnimationClip and WrapMode: a named clip with a length in seconds (no curves).
namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
		[SerializeField] float m_Length;

		public AnimationClip() { }

		/// <summary>For the code that builds the scenes: a clip of the given length.</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }

		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}
}
