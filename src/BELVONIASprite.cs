using UnityEngine;

/// <summary>
/// A quad that draws one sprite of a BELVONIATexture, centred on its object, tinted by Color. Gives its
/// bounds in local, world and screen space and tests screen points against itself through the camera
/// that draws its layer.
/// </summary>
[
	ExecuteInEditMode,
	RequireComponent( typeof( MeshRenderer ) ),
	RequireComponent( typeof( MeshFilter ) )
]
public class BELVONIASprite : BELVONIAAnimatedObject
{
	public static readonly Color DEFAULT_SPRITE_COLOR = Color.white;
	
	private const int VERTICES = 4;
	
	[SerializeField]
	private BELVONIATexture _texture;
	
	[SerializeField]
	private int _textureIndex;
	
	[SerializeField]
	private Color _color = DEFAULT_SPRITE_COLOR;
	
	private Mesh _mesh;
	
	public BELVONIATexture Texture
	{
		get { return _texture; }
		set
		{
			_texture = value;
			UpdateMesh();
		}
	}
	
	public int TextureIndex
	{
		get { return _textureIndex; }
		set
		{
			_textureIndex = value;
			UpdateMesh();
		}
	}
	
	public Color Color
	{
		get { return _color; }
		set
		{
			_color = value;
			UpdateColors();
		}
	}
	
	public bool IsVisible
	{
		get { return GetComponent<MeshRenderer>().enabled; }
		set { GetComponent<MeshRenderer>().enabled = value; }
	}
	
	private BELVONIASpriteDefinition Definition
	{
		get
		{
			if(_texture == null || _textureIndex < 0 || _textureIndex >= _texture.sprites.Count)
			{
				return null;
			}
			return _texture.sprites[_textureIndex];
		}
	}
	
	private void Awake()
	{
		UpdateMesh();
	}
	
	// Builds the quad of the current sprite and gives the renderer the texture's material.
	private void UpdateMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if(_mesh == null)
		{
			_mesh = new Mesh();
		}
		meshFilter.mesh = _mesh;
		_mesh.Clear();
		
		BELVONIASpriteDefinition definition = Definition;
		if(definition == null)
		{
			return;
		}
		
		Vector2 half = definition.Size / 2f;
		Vector2 uv0;
		Vector2 uv1;
		definition.GetUVs(_texture.material.mainTexture, out uv0, out uv1);
		
		_mesh.vertices = new Vector3[] {
			new Vector3( -half.x, half.y, 0f ), new Vector3( half.x, half.y, 0f ),
			new Vector3( -half.x, -half.y, 0f ), new Vector3( half.x, -half.y, 0f ) };
		_mesh.uv = new Vector2[] {
			new Vector2( uv0.x, uv1.y ), new Vector2( uv1.x, uv1.y ),
			new Vector2( uv0.x, uv0.y ), new Vector2( uv1.x, uv0.y ) };
		_mesh.triangles = new int[] { 0, 1, 3, 2, 0, 3 };
		UpdateColors();
		_mesh.RecalculateBounds();
		
		GetComponent<MeshRenderer>().material = _texture.material;
	}
	
	private void UpdateColors()
	{
		if(_mesh != null && _mesh.vertexCount == VERTICES)
		{
			_mesh.colors = new Color[] { _color, _color, _color, _color };
		}
	}
	
	// The quad in the object's own space: centred on it, as big as the sprite.
	public Bounds GetLocalBounds()
	{
		BELVONIASpriteDefinition definition = Definition;
		return new Bounds( Vector3.zero, definition != null ? (Vector3)definition.Size : Vector3.zero );
	}
	
	// The box around the quad's corners in world space.
	public Bounds GetWorldBounds()
	{
		Vector3[] corners = GetWorldCorners();
		Bounds bounds = new Bounds( corners[0], Vector3.zero );
		foreach( Vector3 corner in corners )
		{
			bounds.Encapsulate( corner );
		}
		return bounds;
	}
	
	// The quad in screen pixels, as the camera that draws it sees it; empty when no camera draws it.
	public Rect GetUnityScreenBounds()
	{
		Camera camera = Camera.FindCameraForLayer( gameObject.layer );
		if( camera == null )
		{
			return new Rect( 0f, 0f, 0f, 0f );
		}
		
		Vector3[] corners = GetWorldCorners();
		Bounds bounds = new Bounds( camera.WorldToScreenPoint( corners[0] ), Vector3.zero );
		foreach( Vector3 corner in corners )
		{
			bounds.Encapsulate( camera.WorldToScreenPoint( corner ) );
		}
		return new Rect( bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y );
	}
	
	/// <summary>
	/// True when the screen point, cast as a ray through the camera that draws this sprite, meets the
	/// sprite's plane inside the quad. Hidden sprites are tested too, so a hit area needs no renderer.
	/// </summary>
	public bool HitTest( Vector3 screenPosition )
	{
		Camera camera = Camera.FindCameraForLayer( gameObject.layer );
		if( camera == null || Definition == null )
		{
			return false;
		}
		
		Ray ray = camera.ScreenPointToRay( screenPosition );
		Vector3 normal = transform.rotation * Vector3.forward;
		float facing = Vector3.Dot( normal, ray.direction );
		if( Mathf.Abs( facing ) < 1e-6f )
		{
			return false;
		}
		
		float distance = Vector3.Dot( transform.position - ray.origin, normal ) / facing;
		Vector3 localPoint = transform.InverseTransformPoint( ray.origin + ray.direction * distance );
		Vector2 half = Definition.Size / 2f;
		return Mathf.Abs( localPoint.x ) <= half.x && Mathf.Abs( localPoint.y ) <= half.y;
	}
	
	private Vector3[] GetWorldCorners()
	{
		Vector2 half = GetLocalBounds().extents;
		return new Vector3[] {
			transform.TransformPoint( new Vector3( -half.x, half.y, 0f ) ),
			transform.TransformPoint( new Vector3( half.x, half.y, 0f ) ),
			transform.TransformPoint( new Vector3( -half.x, -half.y, 0f ) ),
			transform.TransformPoint( new Vector3( half.x, -half.y, 0f ) ) };
	}
}
