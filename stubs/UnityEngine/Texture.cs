// Stand-in for the Unity engine's Texture: a size in pixels.
namespace UnityEngine
{
	public partial class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}
}
