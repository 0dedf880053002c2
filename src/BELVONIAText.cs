using System;
using UnityEngine;
using System.Collections.Generic;		// Required for Lists.
// Depends on :
//		BELVONIASprite
//		FPLUIUtils


/// <summary>
/// Component for drawing text with a MeshRenderer and a MeshFilter.
/// The text mesh is updated if any public field is changed.
/// </summary>
[
	ExecuteInEditMode,
	RequireComponent( typeof( MeshRenderer ) ),
	RequireComponent( typeof( MeshFilter ) )
]
public class BELVONIAText : MonoBehaviour 
{
	public enum OverflowType
	{
		Clamp = 0,	
		NewLine = 1,
		AlphaGradient = 2,
		None = 3,
	}
	
	public char NEW_LINE_CHAR = '\n';
	public char SPACE_CHAR = ' ';
	
	public TextAsset fontTextAsset;
	
	public BELVONIASprite containerSprite;	

	/// <summary>
	/// The font to be used to draw the text.
	/// </summary>
	private BELVONIAFont _font;
	public BELVONIAFont Font
	{
		get { return _font; }
		
		set 
		{ 
			_font = value;
			UpdateText();
		}
	}
			
	/// <summary>
	/// The string to be drawn.
	/// </summary>
	[SerializeField]
	private string _text = "Text";
	public string Text
	{
		get { return _text; }

		set
		{
			if( _text != value )
			{
				_newLineIndexes.Clear();
				_text = value;
				UpdateText();
			}
		}
	}
	
		
	/// <summary>
	/// Color of the text
	/// </summary>
	[SerializeField]
	private Color _color = BELVONIASprite.DEFAULT_SPRITE_COLOR;
	public Color Color
	{
		get { return _color; }
		
		set 
		{ 
			_color = value;
			UpdateColors();
		}
	}
		
	/// <summary>
	/// The second color of the text. Used to make color gradient. Requires
	/// useBottonColorGradient set to true.
	/// </summary>
	[SerializeField]
	private Color _bottomColor = BELVONIASprite.DEFAULT_SPRITE_COLOR;
	public Color BottomColor
	{
		get { return _bottomColor; }
		
		set 
		{ 
			_bottomColor = value;
			UpdateColors();
		}
	}
	
	/// <summary>
	/// Whether to use a color gradient in the text.
	/// </summary>
	[SerializeField]
	private bool _useBottonColorGradient;
	public bool UseBottonColorGradient
	{
		get { return _useBottonColorGradient; }
		
		set 
		{ 
			_useBottonColorGradient = value;
			UpdateColors();
		}
	}

	
	[SerializeField]
	private TextAnchor _anchor = TextAnchor.MiddleCenter;
	public TextAnchor Anchor
	{
		get { return _anchor; }
		
		set 
		{
			_anchor = value;
			UpdateText();
		}
	}


	[SerializeField]
	private float _letterSpacing;


	[SerializeField]
	private bool _kerning;
	public bool Kerning
	{
		get { return _kerning; }

		set
		{
			_kerning = value;
			UpdateText();
		}
	}
	
	
	[SerializeField]
	private OverflowType _overflowType;
	
	[SerializeField]
	private float _textOverflowOffset = 0.02f;

	private Vector3[] _vertices;
	private Vector2[] _uvs;
	private Color[] _colors;
	private int[] _triangles;
	private Mesh _mesh;
	private MeshFilter _meshFilter;
	private MeshRenderer _meshRenderer;
	
	int VERTICES_PER_CHAR = 4;
	int TRIANGLES_PER_CHAR = 6;
	
	List<int> _newLineIndexes = new List<int>();
	
	private void Awake()
	{
		_mesh = new Mesh();
		_meshFilter = GetComponent<MeshFilter>();
		_meshRenderer = GetComponent<MeshRenderer>();
        _meshRenderer.castShadows = false;
        _meshRenderer.receiveShadows = false;
		
		// If there's a Text Asset linked, use it to create the font.
		if( fontTextAsset )
		{
			_font = BELVONIAFont.GetFontFromFontAsset( fontTextAsset );
		}
		
		// Try to localize the text of this object
		if( !BELVONIALocalizer.LocalizeText( this ) )
			Init();
	}
	
	
	// Init text with a given string and anchor and kerning option.
	public void Init( string text, TextAnchor anchor, bool kerning,
		Vector3 position, Vector3 scale, Vector3 rotation,
		Color color, bool useBottonColorGradient, Color bottomColor )
	{	
		_text = text;
		_anchor = anchor;
		_kerning = kerning;
		_color = color;
		_useBottonColorGradient = useBottonColorGradient;
		_bottomColor = bottomColor;

		transform.localPosition = position;
		transform.localScale = scale;
		transform.localRotation = Quaternion.Euler( rotation );		

		Init();
	}

	
	// Init and update the text, mesh and material.
	private void Init()
	{		
		if( _font != null )
		{			
			UpdateText();		
			_meshFilter.mesh = _mesh;
			_meshRenderer.material = _font.material;
		}
	}
	
	
	// Update the mesh, the vertices, the uv and the colors of each vertex. Called when this object
	// changes any property (text, color, alignment and so on).
	public void UpdateText()
	{
		if( _font != null )
		{			
			float maxX = GetMaxX();
			
			// Every character gets four vertices and six triangle indices, so all arrays are sized
			// from the text length. Newline slots and any slots left after a clamp stay at zero,
			// which draws nothing.
			_vertices = new Vector3[ _text.Length * VERTICES_PER_CHAR ];
			_uvs = new Vector2[ _text.Length * VERTICES_PER_CHAR ];
			_colors = new Color[ _text.Length * VERTICES_PER_CHAR ];
			_triangles = new int[ _text.Length * TRIANGLES_PER_CHAR ];
			
			// The anchor offset is worked out for the whole string before any glyph is placed, so
			// every line starts from the same origin.
			Vector2 anchorPosition = CalculateAnchor( _text );
			
			float currentX = 0f;
			float currentY = 0f;
			
			// Zero also means no space has been seen yet, so a space at index 0 can never be used
			// as a wrap point.
			int lastSpaceIndex = 0;
			
			for( int i = 0; i < _text.Length; ++i )
			{
				int currentChar = _text[i];
				
				// Characters past the end of the font table fall back to glyph 0.
				if( currentChar >= _font.chars.Length )
				{
					currentChar = 0;
				}
				
				BELVONIAFont.BELVONIAFontChar charProps = _font.chars[currentChar];
		
				// Wrap points found on an earlier pass are treated like newline characters, so the
				// space that caused the wrap draws no quad.
				if( currentChar == NEW_LINE_CHAR || _newLineIndexes.Contains( i ) )
				{
					currentX = 0f;
					currentY -= _font.lineHeight;
				}
				else
				{
					if( currentChar == SPACE_CHAR )
					{
						lastSpaceIndex = i;
					}
					
					Vector3 topLeft = new Vector3( anchorPosition.x + currentX + charProps.p0.x,
						anchorPosition.y + currentY + charProps.p0.y, 0f );
					Vector3 topRight = new Vector3( anchorPosition.x + currentX + charProps.p1.x,
						anchorPosition.y + currentY + charProps.p0.y, 0f );
					Vector3 bottomLeft = new Vector3( anchorPosition.x + currentX + charProps.p0.x,
						anchorPosition.y + currentY + charProps.p1.y, 0f );
					Vector3 bottomRight = new Vector3( anchorPosition.x + currentX + charProps.p1.x,
						anchorPosition.y + currentY + charProps.p1.y, 0f );
				
					_vertices[i * VERTICES_PER_CHAR + 0] = topLeft;
					_vertices[i * VERTICES_PER_CHAR + 1] = topRight;
					_vertices[i * VERTICES_PER_CHAR + 2] = bottomLeft;
					_vertices[i * VERTICES_PER_CHAR + 3] = bottomRight;
					
					// Overflow text resolver
					if( maxX != float.MaxValue )
					{
						Vector3 bottomRightWorld = transform.TransformPoint( bottomRight );
						
						// The glyph counts as overflowing when its right edge comes within
						// _textOverflowOffset world units of the container edge.
						if( bottomRightWorld.x + _textOverflowOffset > maxX )
						{
							switch( _overflowType )
							{
							case OverflowType.Clamp :
								// Clamp stops the layout here and leaves the rest of the arrays
								// unfilled, so only the glyphs before this one are drawn.
								i = _text.Length;
								continue;
							
							case OverflowType.NewLine :
								// NewLine records the last space as a wrap point and rebuilds the
								// whole text. With no earlier space, the layout simply stops as
								// with Clamp.
								if( lastSpaceIndex != 0 )
								{
									_newLineIndexes.Add( lastSpaceIndex );
									// Each pass adds one wrap point, and the recursion ends once
									// no glyph overflows or no new space can be used.
									UpdateText();
									return;
								}
								goto case OverflowType.Clamp;
							}
						}
					}
					
					_uvs[i * VERTICES_PER_CHAR + 0] = new Vector2( charProps.uv0.x, charProps.uv0.y );
					_uvs[i * VERTICES_PER_CHAR + 1] = new Vector2( charProps.uv1.x, charProps.uv0.y );
					_uvs[i * VERTICES_PER_CHAR + 2] = new Vector2( charProps.uv0.x, charProps.uv1.y );
					_uvs[i * VERTICES_PER_CHAR + 3] = new Vector2( charProps.uv1.x, charProps.uv1.y );
				
					currentX += charProps.advance + _letterSpacing;
					
					_triangles[i * TRIANGLES_PER_CHAR + 0] = ( i * VERTICES_PER_CHAR + 0 );
					_triangles[i * TRIANGLES_PER_CHAR + 1] = ( i * VERTICES_PER_CHAR + 1 );
					_triangles[i * TRIANGLES_PER_CHAR + 2] = ( i * VERTICES_PER_CHAR + 3 );
					_triangles[i * TRIANGLES_PER_CHAR + 3] = ( i * VERTICES_PER_CHAR + 2 );
					_triangles[i * TRIANGLES_PER_CHAR + 4] = ( i * VERTICES_PER_CHAR + 0 );
					_triangles[i * TRIANGLES_PER_CHAR + 5] = ( i * VERTICES_PER_CHAR + 3 );
					
					// The kerning pair for this character and the next one adds to the pen
					// position after the advance. Only the first matching pair in the list is
					// used.
					if( _kerning && i < _text.Length - 1 )
					{
						foreach ( BELVONIAFont.BELVONIAFontKerning kerning in _font.kerning )
						{
							if( kerning.c0 == _text[i] && kerning.c1 == _text[i +1] )
							{
								currentX += kerning.amount;
								break;
							}
						}
					}

				}
			}
			
			// Clear comes before the new vertices are set so that the old triangles never point
			// past the end of a shorter vertex array.
			_mesh.Clear();
			_mesh.vertices = _vertices;
			_mesh.uv = _uvs;
			_mesh.triangles = _triangles;
			
			UpdateColors();
			
			_mesh.RecalculateBounds();
		}
	}
	
	
	#region Overflow
	
	private float GetMaxX()
	{
		// With no container sprite or no texture, there is no right limit.
		return containerSprite && containerSprite.Texture != null
			? FPLUIUtils.GetMaxX( containerSprite.GetWorldBounds() ) : float.MaxValue;
	}

	#endregion
	
	
	/// <summary>
	/// The top two vertices of each glyph take Color and the bottom two take BottomColor when the
	/// gradient is on. This is why it walks the colour array four vertices at a time.
	/// </summary>
	public void UpdateColors()
	{	
		// With no font yet there are no vertices to colour; UpdateText colours them once there are.
		if( _colors == null )
		{
			return;
		}
		
		Color color0 = _color;
		Color color1 = _useBottonColorGradient ? _bottomColor : _color;
		
		float maxX = GetMaxX();
		
		for( int i = 0; i < _colors.Length; i += VERTICES_PER_CHAR )
		{
			if( _overflowType == OverflowType.AlphaGradient )
			{
				Vector3 bottomLeftWorld = transform.TransformPoint( _vertices[i + 2] );
				Vector3 bottomRightWorld = transform.TransformPoint( _vertices[i + 3] );
				
				// AlphaGradient replaces the colour's own alpha: 0.5 when fully inside, 0 when
				// fully past maxX.
				float defaultAlpha = 0.5f;
				
				if( bottomRightWorld.x > maxX )
				{
					defaultAlpha = 0f;
				}
				else if( bottomLeftWorld.x > maxX - _textOverflowOffset )
				{
					// Worked example: with offset 0.02, a vertex 0.01 inside maxX gives fadeLevel
					// 0.5 and alpha Lerp(0.5, 0, 0.5) = 0.25.
					float fadeLevel0 = 1f - Mathf.Min( ( maxX - bottomLeftWorld.x ) / _textOverflowOffset );
					float fadeLevel1 = 1f - Mathf.Min( ( maxX - bottomRightWorld.x ) / _textOverflowOffset );
					
					float alpha0 = Mathf.Lerp( 0.5f, 0f, fadeLevel0 );
					float alpha1 = Mathf.Lerp( 0.5f, 0f, fadeLevel1 );
						
					_colors[i] = new Color( color0.r, color0.g, color0.b, alpha0 );	
					_colors[i + 1] = new Color( color0.r, color0.g, color0.b, alpha1 );	
					_colors[i + 2] = new Color( color1.r, color1.g, color1.b, alpha0 );	
					_colors[i + 3] = new Color( color1.r, color1.g, color1.b, alpha1 );	
					
					continue;
				}
		
				color0.a = defaultAlpha;
				color1.a = defaultAlpha;
			}
			
			// This is the common path, including the non-fading AlphaGradient cases, since color0
			// and color1 already carry their alpha.
			_colors[i] = _colors[i + 1] = color0;	
			_colors[i + 2] = _colors[i + 3] = color1;	
		}
		
		_mesh.colors = _colors;
	}
	
	
	#region Utils
	
	/// <summary>
	/// This measures the widest line and the line count to offset the text origin. The y value is
	/// lowered by one lineHeight because glyphs hang down from the pen line.
	/// </summary>
	private Vector2 CalculateAnchor( string text )
	{
		Vector2 anchorPosition = Vector2.zero;
		
		if( _font != null )
		{
			float currentX;
			float maxX;
		
			currentX = 0f;
			maxX = 0f;		
			int currentLine = 1;
			
			for( int i = 0; i < text.Length; ++i )
			{
				if( text[i] == NEW_LINE_CHAR )
				{
					currentLine++;
					maxX = Mathf.Max( maxX, currentX );
					currentX = 0f;
				}
				else
				{
					int charIndex = text[i] < _font.chars.Length ? text[i] : 0;
					BELVONIAFont.BELVONIAFontChar charProps = _font.chars[charIndex];
						
					currentX += charProps.advance + _letterSpacing;
				}
			}
			
			maxX = Mathf.Max( maxX, currentX );		
			float lineHeight = _font.lineHeight;
			// Example: with 3 lines of height 10, maxY is 30, and MiddleCenter gives y = 15 - 10 =
			// 5.
			float maxY = lineHeight * currentLine;
			
			switch( _anchor )
			{
			case TextAnchor.LowerLeft : 		
				anchorPosition.x = 0;
				anchorPosition.y = maxY - lineHeight;
				break;
				
			case TextAnchor.MiddleLeft : 		
				anchorPosition.x = 0f;
				anchorPosition.y = maxY/2f - lineHeight;
				break;
				
			case TextAnchor.UpperLeft : 		
				anchorPosition.x = 0f;
				anchorPosition.y = -lineHeight;
				break;
			
			
			case TextAnchor.LowerCenter : 		
				anchorPosition.x = -maxX/2f;
				anchorPosition.y = maxY - lineHeight;
				break;
				
			case TextAnchor.MiddleCenter : 		
				anchorPosition.x = -maxX/2f;
				anchorPosition.y = maxY/2f - lineHeight;
				break;
				
			case TextAnchor.UpperCenter : 		
				anchorPosition.x = -maxX/2f;
				anchorPosition.y = -lineHeight;
				break;
			
				
			case TextAnchor.LowerRight : 		
				anchorPosition.x = -maxX;
				anchorPosition.y = maxY - lineHeight;
				break;
				
			case TextAnchor.MiddleRight : 		
				anchorPosition.x = -maxX;
				anchorPosition.y = maxY/2f - lineHeight;
				break;
				
			case TextAnchor.UpperRight : 		
				anchorPosition.x = -maxX;
				anchorPosition.y = -lineHeight;
				break;
				
			default :
				break;
			}
		}
		
		return anchorPosition;
	}
	
	#endregion
	
	
	// The mesh made in Awake belongs to this text alone, so it goes with it.
	private void OnDestroy()
	{
		DestroyImmediate( _mesh );
	}
	
	
	/// <summary>
	/// When level is loaded, we need to release the fonts of the scene so that they will be
	/// ready for the next scene fonts.
	/// </summary>
	virtual protected void OnLevelWasLoaded( int level )
	{
		// Every font is released whenever any level loads.
		BELVONIAFont.ReleaseAllFonts();
	}
	
}
