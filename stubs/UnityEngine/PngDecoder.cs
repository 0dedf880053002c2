// PNG reading for the engine stand-in's Texture2D.LoadImage: the pixels of 8-bit RGB and RGBA images without interlacing.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	internal static class PngDecoder
	{
		// Fills pixels (rows from the bottom) from the PNG; leaves them as they are for a PNG of another kind.
		public static void ReadPixels(byte[] png, int width, int height, Color[] pixels)
		{
			// Only 8-bit RGB and RGBA PNGs are decoded here, and any other data returns with the
			// pixels unchanged. Unity's LoadImage also reads palette, greyscale and 16-bit PNGs as
			// well as JPEG files.
			if (png.Length < 29 || png[1] != (byte)'P' || png[24] != 8 || (png[25] != 2 && png[25] != 6) || png[28] != 0)
			{
				return;
			}
			int channels = png[25] == 6 ? 4 : 3;
			MemoryStream compressed = new MemoryStream();
			for (int offset = 8; offset + 8 <= png.Length;)
			{
				int length = (png[offset] << 24) | (png[offset + 1] << 16) | (png[offset + 2] << 8) | png[offset + 3];
				if (png[offset + 4] == 'I' && png[offset + 5] == 'D' && png[offset + 6] == 'A' && png[offset + 7] == 'T')
				{
					compressed.Write(png, offset + 8, length);
				}
				offset += length + 12;
			}
			compressed.Position = 0;

			int stride = width * channels;
			byte[] previous = new byte[stride];
			byte[] row = new byte[stride];
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionMode.Decompress))
			{
				for (int y = 0; y < height; y++)
				{
					int filter = zlib.ReadByte();
					zlib.ReadExactly(row, 0, stride);
					Unfilter(filter, row, previous, channels);
					for (int x = 0; x < width; x++)
					{
						int i = x * channels;
						pixels[(height - 1 - y) * width + x] = new Color(row[i] / 255f, row[i + 1] / 255f, row[i + 2] / 255f, channels == 4 ? row[i + 3] / 255f : 1f);
					}
					byte[] swap = previous;
					previous = row;
					row = swap;
				}
			}
		}

		private static void Unfilter(int filter, byte[] row, byte[] previous, int bytesPerPixel)
		{
			for (int i = 0; i < row.Length; i++)
			{
				int left = i >= bytesPerPixel ? row[i - bytesPerPixel] : 0;
				int up = previous[i];
				int upLeft = i >= bytesPerPixel ? previous[i - bytesPerPixel] : 0;
				int predictor = 0;
				switch (filter)
				{
					case 1: predictor = left; break;
					case 2: predictor = up; break;
					case 3: predictor = (left + up) / 2; break;
					case 4: predictor = Paeth(left, up, upLeft); break;
				}
				row[i] = (byte)(row[i] + predictor);
			}
		}

		private static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = System.Math.Abs(p - a);
			int pb = System.Math.Abs(p - b);
			int pc = System.Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
		}
	}
}
