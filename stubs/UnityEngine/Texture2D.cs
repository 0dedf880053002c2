// Stand-in for the Unity engine's Texture2D: a readable pixel array; image files give their size, art stays blank.
namespace UnityEngine
{
	public partial class Texture2D : Texture
	{
		private TextureFormat _format;
		private bool _mipmap;
		private bool _readable = true;
		private Color[] _pixels;

		// Made by Resources.Load, which then hands over the file's bytes.
		private Texture2D() : this(0, 0)
		{
		}

		protected internal override void EngineLoadAsset(byte[] data)
		{
			LoadImage(data);
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			_format = format;
			_mipmap = mipmap;
		}

		public TextureFormat format { get { return _format; } }

		public int mipmapCount
		{
			get
			{
				int count = 1;
				for (int size = Mathf.Max(width, height); _mipmap && size > 1; size >>= 1)
				{
					count++;
				}
				return count;
			}
		}

		// Pixels are made on first use, so large blank textures cost nothing until read or drawn into.
		private Color[] Pixels
		{
			get
			{
				if (_pixels == null || _pixels.Length != width * height)
				{
					_pixels = new Color[width * height];
				}
				return _pixels;
			}
		}

		private bool CheckReadable()
		{
			if (!_readable)
			{
				Debug.LogError("Texture '" + name + "' is not readable.");
			}
			return _readable;
		}

		public Color GetPixel(int x, int y)
		{
			if (!CheckReadable() || width == 0 || height == 0)
			{
				return Color.clear;
			}
			return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (CheckReadable() && x >= 0 && y >= 0 && x < width && y < height)
			{
				Pixels[y * width + x] = color;
			}
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x);
			int y0 = Mathf.FloorToInt(y);
			float fx = x - x0;
			float fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		public Color[] GetPixels()
		{
			return GetPixels(0);
		}

		/// <summary>The pixels of a mip level; lower levels are point-sampled from the full-size pixels.</summary>
		public Color[] GetPixels(int miplevel)
		{
			int levelWidth = Mathf.Max(1, width >> miplevel);
			int levelHeight = Mathf.Max(1, height >> miplevel);
			Color[] result = new Color[levelWidth * levelHeight];
			if (!CheckReadable())
			{
				return result;
			}
			for (int y = 0; y < levelHeight; y++)
			{
				for (int x = 0; x < levelWidth; x++)
				{
					result[y * levelWidth + x] = GetPixel(x << miplevel, y << miplevel);
				}
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(colors, 0);
		}

		/// <summary>Sets the full-size pixels; lower mip levels are made from them, so setting one of those changes nothing.</summary>
		public void SetPixels(Color[] colors, int miplevel)
		{
			if (!CheckReadable() || miplevel != 0)
			{
				return;
			}
			if (colors.Length != width * height)
			{
				Debug.LogError("SetPixels: array size " + colors.Length + " does not match " + width + "x" + height);
				return;
			}
			System.Array.Copy(colors, Pixels, colors.Length);
		}

		/// <summary>Copies a block of RenderTexture.active (the blank screen when none) into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture from = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					Color color = from != null ? from.GetPixel((int)source.x + x, (int)source.y + y) : Color.clear;
					SetPixel(destX + x, destY + y, color);
				}
			}
		}

		// Apply uploads pixels to the graphics card in Unity; here there is none, only the readable flag changes.
		public void Apply()
		{
			Apply(true, false);
		}

		public void Apply(bool updateMipmaps)
		{
			Apply(updateMipmaps, false);
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
			if (makeNoLongerReadable)
			{
				_readable = false;
				_pixels = null;
			}
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = null;
			return true;
		}

		/// <summary>Takes the size of a PNG or JPEG image, and the pixels of an 8-bit RGB or RGBA PNG; other art stays blank. False for data that is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			int imageWidth;
			int imageHeight;
			if (!ReadImageSize(data, out imageWidth, out imageHeight))
			{
				return false;
			}
			_readable = true;
			Resize(imageWidth, imageHeight);
			PngDecoder.ReadPixels(data, imageWidth, imageHeight, Pixels);
			return true;
		}

		/// <summary>The pixels as an 8-bit RGBA PNG file.</summary>
		public byte[] EncodeToPNG()
		{
			byte[] rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// PNG rows run from the top; texture rows from the bottom.
					Color color = GetPixel(x, height - 1 - y);
					int i = (y * width + x) * 4;
					rgba[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f);
					rgba[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f);
					rgba[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f);
					rgba[i + 3] = (byte)Mathf.RoundToInt(Mathf.Clamp01(color.a) * 255f);
				}
			}
			return PngFile.Encode(width, height, rgba);
		}

		private static bool ReadImageSize(byte[] data, out int imageWidth, out int imageHeight)
		{
			imageWidth = imageHeight = 0;
			if (data == null || data.Length < 24)
			{
				return false;
			}
			// PNG: 8-byte signature, then the IHDR chunk with big-endian width and height.
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				imageWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				imageHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return imageWidth > 0 && imageHeight > 0;
			}
			// JPEG: walk the segments up to a start-of-frame marker (C0 to C3).
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						imageHeight = (data[i + 5] << 8) | data[i + 6];
						imageWidth = (data[i + 7] << 8) | data[i + 8];
						return imageWidth > 0 && imageHeight > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}
	}
}
