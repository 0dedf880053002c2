using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A material whose main texture holds one or more sprites (an atlas), with the definition of each
/// sprite. Textures made from a material are cached until ReleaseAllTextures. Serializable, so that a
/// sprite copied by Instantiate keeps its texture.
/// </summary>
[Serializable]
public class BELVONIATexture
{
	/// <summary>
	/// World units of one texture pixel: 320 pixels make 1 unit, as in FPLUIUtils.
	/// </summary>
	public const float PIXEL_SIZE = 0.003125f;
	
	private static Dictionary<Material, BELVONIATexture> _textures = new Dictionary<Material, BELVONIATexture>();
	
	public Material material;
	
	public List<BELVONIASpriteDefinition> sprites = new List<BELVONIASpriteDefinition>();
	
	public BELVONIATexture(Material material)
	{
		this.material = material;
	}
	
	// The texture of a material, with one sprite covering its whole main texture.
	public static BELVONIATexture GetTextureFromMaterial(Material material)
	{
		BELVONIATexture result;
		if(!_textures.TryGetValue(material, out result))
		{
			result = new BELVONIATexture(material);
			Texture mainTexture = material.mainTexture;
			result.AddSprite(material.name, new Rect(0f, 0f, mainTexture != null ? mainTexture.width : 0, mainTexture != null ? mainTexture.height : 0));
			_textures[material] = result;
		}
		return result;
	}
	
	public static void ReleaseAllTextures()
	{
		_textures.Clear();
	}
	
	public BELVONIASpriteDefinition AddSprite(string name, Rect textureRect)
	{
		BELVONIASpriteDefinition sprite = new BELVONIASpriteDefinition(name, textureRect);
		sprites.Add(sprite);
		return sprite;
	}
}
