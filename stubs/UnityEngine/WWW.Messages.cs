// Stand-in for the Unity engine's WWW.LoadImageIntoTexture, which the server messages call to take their images (WWW itself belongs to the engine core's files).
namespace UnityEngine
{
	public sealed partial class WWW
	{
		/// <summary>Replaces the texture with the downloaded PNG or JPEG image; anything else leaves it as it is.</summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
			tex.LoadImage(bytes);
		}
	}
}
