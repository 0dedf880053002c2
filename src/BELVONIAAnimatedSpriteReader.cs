using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds an animated sprite from an XML description:
/// <code>
/// &lt;AnimatedSprite frames="12" frameRate="24"&gt;
///   &lt;Label name="show" frame="1" end="Stop|Loop|Continue"/&gt;
///   &lt;Object type="Sprite" name="hit_area" texture="Resources/path" width="200" height="80" x="0" y="0" z="0" color="1,1,1,1" layer="UI"&gt;
///     &lt;Key frame="1" x="0" y="0" z="0" scaleX="1" scaleY="1" rotation="0" color="1,1,1,1" visible="true" tween="false"/&gt;
///   &lt;/Object&gt;
///   &lt;Object type="Text" name="label" font="Resources/path" text="TextKey" anchor="MiddleCenter" kerning="true"/&gt;
///   &lt;Object type="AnimatedSprite" name="button" frames=".."&gt; labels, objects and keys of its own &lt;/Object&gt;
///   &lt;Object type="Empty" name="group"&gt; objects &lt;/Object&gt;
/// &lt;/AnimatedSprite&gt;
/// </code>
/// Positions are in world units and sizes in texture pixels. A sprite's texture defaults to a blank one
/// of its size. Keys belong to the nearest animated sprite above them; what a key leaves out keeps the
/// value the object was created with.
/// </summary>
public class BELVONIAAnimatedSpriteReader
{
	private const string SPRITE_SHADER = "tk2d/BlendVertexColor";
	
	public static void LoadAnimatedSprite( BELVONIAAnimatedSprite target, TextAsset animationAsset )
	{
		FPLXML xml = new FPLXML( animationAsset );
		ReadTimeline( target, xml.Children["AnimatedSprite"] );
		ReadObjects( target, target.transform, string.Empty, xml.Children["AnimatedSprite"] );
		target.GotoAndPlay( 1 );
	}
	
	private static void ReadTimeline( BELVONIAAnimatedSprite sprite, BELVONIATag tag )
	{
		sprite.TotalFrames = tag.GetIntAttribute( "frames", 1 );
		sprite.frameRate = tag.GetFloatAttribute( "frameRate", sprite.frameRate );
		foreach( BELVONIATag label in Tags( tag, "Label" ) )
		{
			sprite.AddLabel( label.GetStringAttribute( "name" ), label.GetIntAttribute( "frame", 1 ),
				(BELVONIAAnimatedSprite.LabelEndAction)label.GetEnumAttribute( "end", BELVONIAAnimatedSprite.LabelEndAction.Stop ) );
		}
	}
	
	// Creates the objects of tag below parent; path is parent's path from the animated sprite that owns the keys.
	private static void ReadObjects( BELVONIAAnimatedSprite owner, Transform parent, string path, BELVONIATag tag )
	{
		foreach( BELVONIATag objectTag in Tags( tag, "Object" ) )
		{
			string name = objectTag.GetStringAttribute( "name", "object" );
			string type = objectTag.GetStringAttribute( "type", "Empty" );
			
			// Built inactive, so that Awake runs once every field is in place.
			GameObject child = new GameObject( name );
			child.SetActive( false );
			child.transform.parent = parent;
			child.transform.localPosition = new Vector3( objectTag.GetFloatAttribute( "x", 0f ), objectTag.GetFloatAttribute( "y", 0f ), objectTag.GetFloatAttribute( "z", 0f ) );
			child.layer = parent.gameObject.layer;
			if( objectTag.Attributes.ContainsKey( "layer" ) )
			{
				child.layer = LayerMask.NameToLayer( objectTag.GetStringAttribute( "layer" ) );
			}
			Color color = objectTag.GetColorAttribute( "color", BELVONIASprite.DEFAULT_SPRITE_COLOR );
			
			string childPath = path + name;
			BELVONIAAnimatedSprite keyOwner = owner;
			if( type == "Sprite" )
			{
				CreateSprite( child, objectTag, color );
			}
			else if( type == "Text" )
			{
				CreateText( child, objectTag );
			}
			else if( type == "AnimatedSprite" )
			{
				keyOwner = child.AddComponent<BELVONIAAnimatedSprite>();
				ReadTimeline( keyOwner, objectTag );
			}
			
			string keyPath = keyOwner == owner ? childPath : string.Empty;
			ReadKeys( owner, childPath, child.transform, color, objectTag );
			ReadObjects( keyOwner, child.transform, keyPath.Length > 0 ? keyPath + "/" : string.Empty, objectTag );
			child.SetActive( true );
			
			// A text takes a colour only once Awake has given it its font.
			if( type == "Text" && objectTag.Attributes.ContainsKey( "color" ) )
			{
				child.GetComponent<BELVONIAText>().Color = color;
			}
		}
	}
	
	private static void CreateSprite( GameObject child, BELVONIATag tag, Color color )
	{
		int width = tag.GetIntAttribute( "width", 0 );
		int height = tag.GetIntAttribute( "height", 0 );
		Texture texture = null;
		if( tag.Attributes.ContainsKey( "texture" ) )
		{
			texture = Resources.Load( tag.GetStringAttribute( "texture" ) ) as Texture;
		}
		if( texture == null || texture.width <= 0 || texture.height <= 0 )
		{
			texture = new Texture2D( Mathf.Max( 1, width ), Mathf.Max( 1, height ) );
		}
		
		Material material = new Material( Shader.Find( SPRITE_SHADER ) );
		material.mainTexture = texture;
		BELVONIATexture belvoniaTexture = new BELVONIATexture( material );
		belvoniaTexture.AddSprite( child.name, new Rect( 0f, 0f, width > 0 ? width : texture.width, height > 0 ? height : texture.height ) );
		
		BELVONIASprite sprite = child.AddComponent<BELVONIASprite>();
		sprite.Texture = belvoniaTexture;
		sprite.Color = color;
		sprite.IsVisible = tag.GetBoolAttribute( "visible", true );
	}
	
	private static void CreateText( GameObject child, BELVONIATag tag )
	{
		BELVONIAText text = child.AddComponent<BELVONIAText>();
		if( tag.Attributes.ContainsKey( "font" ) )
		{
			text.fontTextAsset = Resources.Load( tag.GetStringAttribute( "font" ) ) as TextAsset;
		}
		text.Text = tag.GetStringAttribute( "text", string.Empty );
		text.Anchor = (TextAnchor)tag.GetEnumAttribute( "anchor", text.Anchor );
		text.Kerning = tag.GetBoolAttribute( "kerning", text.Kerning );
	}
	
	private static void ReadKeys( BELVONIAAnimatedSprite owner, string path, Transform child, Color color, BELVONIATag tag )
	{
		foreach( BELVONIATag keyTag in Tags( tag, "Key" ) )
		{
			BELVONIAAnimatedSprite.Keyframe keyframe = new BELVONIAAnimatedSprite.Keyframe();
			keyframe.target = path;
			keyframe.frame = keyTag.GetIntAttribute( "frame", 1 );
			Vector3 position = child.localPosition;
			keyframe.position = new Vector3( keyTag.GetFloatAttribute( "x", position.x ), keyTag.GetFloatAttribute( "y", position.y ), keyTag.GetFloatAttribute( "z", position.z ) );
			keyframe.scale = new Vector3( keyTag.GetFloatAttribute( "scaleX", 1f ), keyTag.GetFloatAttribute( "scaleY", 1f ), 1f );
			keyframe.rotation = keyTag.GetFloatAttribute( "rotation", 0f );
			keyframe.color = keyTag.GetColorAttribute( "color", color );
			keyframe.visible = keyTag.GetBoolAttribute( "visible", true );
			keyframe.tween = keyTag.GetBoolAttribute( "tween", false );
			owner.AddKeyframe( keyframe );
		}
	}
	
	private static List<BELVONIATag> Tags( BELVONIATag tag, string name )
	{
		return tag.ChildrenList.ContainsKey( name ) ? tag.ChildrenList[name] : new List<BELVONIATag>();
	}
}
