using UnityEngine;
using System;

//Class providing static general use functions
public class FPLUIUtils : object
{
	/// <summary>
	/// Multiplies screen units into world units, so 320 screen units become 1 world unit (320 *
	/// 0.003125 = 1).
	/// </summary>
	private const float SCREEN_TO_WORLD = 0.003125f; //Screen size equivalent to 1 meter
	
	public const float DEFAULT_OBJECTS_Z = -1.1234567f;
	
	//Converts a Vector2 position in Screen space to a Vector2 position in World space
	public static Vector2 ScreenPositionToWorldPosition(Vector2 screenPosition)
	{
		// Only scales and does not use the camera, so the result matches the camera only when the
		// world origin sits at the screen origin at this scale.
		return new Vector2(screenPosition.x * SCREEN_TO_WORLD, screenPosition.y * SCREEN_TO_WORLD);
	}
	
	//Converts a Vector2 position in World space to a Vector2 position in Screen space
	public static Vector2 WorldPointToScreenPoint(Vector2 worldPoint)
	{
		// The y value is negated before the projection, so world y grows downward relative to the
		// value passed in.
		return Camera.main.WorldToScreenPoint(new Vector3(worldPoint.x, -worldPoint.y, 0));
	}
	
	//Converts a Vector2 size of a Sprite in World space to equivalent size in Screen Space (not Position)
	public static Vector2 WordSizeToScreenSize(Vector2 worldSize)
	{
		// The size is projected as if it were a point, and the screen centre is subtracted
		// afterwards; this gives a size only when the world origin projects to the screen centre.
		Vector3 result = Camera.main.WorldToScreenPoint((Vector3)worldSize);
		return new Vector2(result.x - Screen.width/2, result.y - Screen.height/2);
	}
	
	//Get the mouse position converted to the world coordinate.
	public static Vector2 GetMousePosition()
	{
		// Input.mousePosition has z = 0, so on a perspective camera this returns the camera
		// position; the result is only meaningful for an orthographic camera.
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	
	//Returns the Right X Position (Max X) of a Bounds
	public static float GetMaxX(Bounds bounds)
	{
		return bounds.center.x + bounds.size.x/2;
	}
	
	//Returns the Top Y Position (Max Y) of a Bounds
	public static float GetMaxY(Bounds bounds)
	{
		return bounds.center.y + bounds.size.y/2;
	}
	
	//Returns the Left X Position (Min X) of a Bounds
	public static float GetMinX(Bounds bounds)
	{
		return bounds.center.x - bounds.size.x/2;
	}
	
	//Returns the Bottom Y Position (Min Y) of a Bounds
	public static float GetMinY(Bounds bounds)
	{
		return bounds.center.y - bounds.size.y/2;
	}
	
	//Destroys all the children (nested children as well) of a Transform
	public static void DestroyAllChildren(Transform transform)
	{
	
		// Always take child 0, because DestroyImmediate detaches it at once and the next child
		// moves to index 0; with Destroy the count would not drop and this loop would never end.
		while (transform.GetChildCount() > 0)
		{
			UnityEngine.Object.DestroyImmediate(transform.GetChild(0).gameObject);
		}
	}
	
	//Changes a Sprite's material to the material on materialPath, if the material path was not found, the original sprite's material will be kept
	public static void ChangeSpriteMaterial(BELVONIASprite sprite, string materialName)
	{
		// Resources.Load returns null when nothing is found at that path, and Unity's bool
		// conversion of Material treats that as false.
		Material material = (Material)Resources.Load(materialName);
		if(material)
		{
			// Reset the index before assigning the new texture, so an index left over from the
			// previous texture is never applied to the new one.
			sprite.TextureIndex = 0;
			sprite.Texture = BELVONIATexture.GetTextureFromMaterial(material);
		}
		else	
		{
			Debug.LogError("Error: Materia not found at " + materialName);
		}
	}
	
	//Initialize the Tap for a Sprite (to add the Tap "event" to the sprite)
	public static FPLUITap InitializeTap(BELVONIASprite buttonObject, FPLUITap.OnTapDelegate onTapDelegate)
	{
		
		// Adds a new FPLUITap on every call; calling this twice on the same sprite leaves two
		// components, and the handler is registered only on the newer one.
		FPLUITap tap = (FPLUITap) buttonObject.gameObject.AddComponent(typeof(FPLUITap));
		tap.OnTap += onTapDelegate;
		return tap;
	}
	
	private static System.Type[] BELVONIA_TEXT_COMPONENTS = new System.Type[2] { typeof(MeshRenderer), typeof(TextMesh) };
	
	//You shouldn't use this function, use BELVONIAText.Create ()
	private static TextMesh GetNewBELVONIAText()
	{
		// Built with both components in one step, so the returned TextMesh always has a
		// MeshRenderer to draw it.
		GameObject result = new GameObject ("BELVONIAText", BELVONIA_TEXT_COMPONENTS);
		return result.GetComponent <TextMesh>();
	}
	
	private static System.Type[] BELVONIA_ANIMATED_SPRITE_COMPONENTS = new System.Type[1] { typeof(BELVONIAAnimatedSprite) };
	
	//You shouldn't use this function, use BELVONIAAnimatedSprite.Create ()
	public static BELVONIAAnimatedSprite GetNewBELVONIAAnimatedSprite()
	{
		GameObject result = new GameObject ("BELVONIAAnimatedSprite", BELVONIA_ANIMATED_SPRITE_COMPONENTS);
		
		// Every new sprite starts at the shared default depth, so new objects share one z value
		// unless they are moved.
		result.transform.position = new Vector3(0,0,DEFAULT_OBJECTS_Z);
		
		return result.GetComponent <BELVONIAAnimatedSprite> ();
	}

	private static System.Type[] BELVONIA_SPRITE_COMPONENTS = new System.Type[1] { typeof(BELVONIASprite) };

	//You shouldn't use this function, use BELVONIASprite.Create ()
	public static BELVONIASprite GetNewBELVONIASprite()
	{
		GameObject result = new GameObject ("BELVONIASprite", BELVONIA_SPRITE_COMPONENTS);
		
		result.transform.position = new Vector3(0,0,DEFAULT_OBJECTS_Z);
		
		return result.GetComponent <BELVONIASprite> ();
	}

	//Load an animated sprite from an asset (instead of a prefab)
	public static BELVONIAAnimatedSprite LoadDynamicScene(Transform container, TextAsset animationTextAsset)
	{
		// The old scene is destroyed before textures and fonts are released, so nothing still on
		// screen keeps a reference to a released resource.
		DestroyAllChildren(container);
		
		//This will avoid loading the texture another time if it's already loaded.
		BELVONIATexture.ReleaseAllTextures();
		
		//This will avoid loading the same font file two or more times.
		BELVONIAFont.ReleaseAllFonts();
		
		// The sprite is parented to the container before reading, so whatever the reader creates
		// ends up inside the container.
		BELVONIAAnimatedSprite result = FPLUIUtils.GetNewBELVONIAAnimatedSprite();
		result.transform.parent = container;

		BELVONIAAnimatedSpriteReader.LoadAnimatedSprite(result, animationTextAsset);
		
		return result;
	}
	
	//Load an animated sprite from a prefab instead of loading it from an asset
	public static BELVONIAAnimatedSprite LoadDynamicScene(Transform container, string animationPrefabPath)
	{
		DestroyAllChildren(container);
		
		//This will avoid loading the texture another time if it's already loaded.
		BELVONIATexture.ReleaseAllTextures();
		
		//This will avoid loading the same font file two or more times.
		BELVONIAFont.ReleaseAllFonts();
		
		// If nothing is found at the path, prefab is null and Instantiate throws; nothing here
		// checks for that.
		BELVONIAAnimatedSprite prefab = (BELVONIAAnimatedSprite) Resources.Load(animationPrefabPath, typeof(BELVONIAAnimatedSprite));
		BELVONIAAnimatedSprite result = (BELVONIAAnimatedSprite) UnityEngine.Object.Instantiate(prefab);
		
		// Setting parent keeps the world position, so the instance keeps the prefab's position
		// instead of taking one relative to the container.
		result.transform.parent = container;
		
		return result;
	}
}
