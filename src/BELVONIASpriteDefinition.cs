using System;
using UnityEngine;

/// <summary>
/// One sprite of a BELVONIATexture: its name and the pixels it covers (x and y from the bottom-left corner).
/// </summary>
[Serializable]
public class BELVONIASpriteDefinition
{
	public string name;
	public Rect textureRect;
	
	public BELVONIASpriteDefinition(string name, Rect textureRect)
	{
		this.name = name;
		this.textureRect = textureRect;
	}
	
	// Size of the sprite's quad in world units.
	public Vector2 Size
	{
		get { return new Vector2(textureRect.width * BELVONIATexture.PIXEL_SIZE, textureRect.height * BELVONIATexture.PIXEL_SIZE); }
	}
	
	// Texture coordinates of the lower-left (uv0) and upper-right (uv1) corners; the whole texture when it has no size.
	public void GetUVs(Texture texture, out Vector2 uv0, out Vector2 uv1)
	{
		if(texture == null || texture.width <= 0 || texture.height <= 0)
		{
			uv0 = Vector2.zero;
			uv1 = Vector2.one;
			return;
		}
		uv0 = new Vector2(textureRect.x / texture.width, textureRect.y / texture.height);
		uv1 = new Vector2((textureRect.x + textureRect.width) / texture.width, (textureRect.y + textureRect.height) / texture.height);
	}
}
