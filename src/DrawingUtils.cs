/*
 * Alpha-blends a brush texture into a buffer texture, either as one stamp or as evenly spaced
 * stamps along a line.
 */
using UnityEngine;

public class DrawingUtils
{
	public static void DrawTextureLine(Texture2D texture, Texture2D buffer, Vector2 position1 , Vector2 position2, float distance)
	{
		// Stamps at factors 0, step, 2·step and so on while below 1, so the end point itself is
		// not stamped; equal points give one stamp.
		float step = distance / (position1 - position2).magnitude;
		float factor = 0.0f;

		while (factor < 1.0f)
		{
			Vector2 p = Vector2.Lerp(position1,position2,factor);
			DrawTexture(texture, buffer, p);
			factor += step;
		}
	}

	public static void DrawTexture(Texture2D texture, Texture2D buffer, Vector2 position)
	{
		// The position is truncated to whole pixels and becomes the brush's lower corner: at
		// (10.7, 3.2), brush pixel (2, 1) lands on (12, 4); pixels outside the buffer are skipped,
		// and each pixel is blended by the brush alpha.
		int positionX = (int)position.x;
		int positionY = (int)position.y;
		int posX = 0;
		int posY = 0;

		for (int y = 0; y < texture.height; y++)
		{
			for (int x = 0; x < texture.width; x++)
			{
				posX = positionX + x;
				posY = positionY + y;
				if (posX >= 0 && posX < buffer.width && posY >= 0 && posY < buffer.height)
				{
					Color c = texture.GetPixel(x, y);
					Color bgc = buffer.GetPixel(posX, posY);
					buffer.SetPixel(posX, posY, Color.Lerp(bgc, c, c.a));
				}
			}
		}
	}
}
