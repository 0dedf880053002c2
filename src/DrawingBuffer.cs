/*
 * Exposes sprite2's texture and world bounds as the paint surface, read at Start; without sprite2
 * the texture stays null and the bounds keep their default.
 */
using UnityEngine;

public class DrawingBuffer : MonoBehaviour {

	public BELVONIASprite sprite2;
	private Bounds _bounds;
	private Texture2D _texture;
	
	public Bounds WorldBounds
	{
		get {return _bounds;}
	}

	public Texture2D Texture
	{
		get { return _texture; }
	}
	
	// Use this for initialization
	void Start () {
		if(sprite2)
		{
			_texture = (Texture2D)sprite2.Texture.material.mainTexture;
			_bounds = sprite2.GetWorldBounds();
		}
	}
}
