// Stand-in for the Unity engine's RenderTexture: a pixel buffer that a camera clears and a Texture2D reads back.
namespace UnityEngine
{
	public partial class RenderTexture : Texture
	{
		public static RenderTexture active;

		public int depth;
		public RenderTextureFormat format;
		private Color[] _pixels;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
			_pixels = new Color[width * height];
		}

		internal void Clear(Color color)
		{
			for (int i = 0; i < _pixels.Length; i++)
			{
				_pixels[i] = color;
			}
		}

		internal Color GetPixel(int x, int y)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				return Color.clear;
			}
			return _pixels[y * width + x];
		}
	}
}
