using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// A bitmap font read from a font description in the text format of the BMFont tool: lines of
/// "common lineHeight=.. scaleW=.. scaleH=..", "page id=0 file=..", "char id=.. x= y= width= height=
/// xoffset= yoffset= xadvance=" and "kerning first= second= amount=", in pixels. The page file is the
/// Resources path of the font's texture. Glyph corners are kept in world units, with y measured up from
/// the bottom of the line. Fonts are cached by description until ReleaseAllFonts.
/// </summary>
public class BELVONIAFont
{
	private const string FONT_SHADER = "tk2d/BlendVertexColor";
	
	[Serializable]
	public class BELVONIAFontChar
	{
		// Upper-left and lower-right corners of the glyph's quad, from the pen position.
		public Vector2 p0;
		public Vector2 p1;
		// Texture coordinates of those corners.
		public Vector2 uv0;
		public Vector2 uv1;
		// How far the pen moves after the glyph.
		public float advance;
	}
	
	[Serializable]
	public class BELVONIAFontKerning
	{
		public int c0;
		public int c1;
		public float amount;
	}
	
	private static Dictionary<string, BELVONIAFont> _fonts = new Dictionary<string, BELVONIAFont>();
	
	private static readonly Regex FIELD = new Regex( "(\\w+)=(\"[^\"]*\"|\\S+)" );
	
	public BELVONIAFontChar[] chars = new BELVONIAFontChar[0];
	
	public List<BELVONIAFontKerning> kerning = new List<BELVONIAFontKerning>();
	
	public float lineHeight;
	
	public Material material;
	
	
	public static BELVONIAFont GetFontFromFontAsset( TextAsset fontAsset )
	{
		BELVONIAFont font;
		if( !_fonts.TryGetValue( fontAsset.text, out font ) )
		{
			font = new BELVONIAFont( fontAsset.text );
			_fonts[fontAsset.text] = font;
		}
		return font;
	}
	
	public static void ReleaseAllFonts()
	{
		_fonts.Clear();
	}
	
	
	private BELVONIAFont( string description )
	{
		float lineHeightPixels = 0f;
		float textureWidth = 1f;
		float textureHeight = 1f;
		string textureFile = null;
		Dictionary<int, BELVONIAFontChar> glyphs = new Dictionary<int, BELVONIAFontChar>();
		int maxId = 0;
		
		foreach( string line in description.Split( '\n' ) )
		{
			string trimmed = line.Trim();
			int space = trimmed.IndexOf( ' ' );
			string kind = space < 0 ? trimmed : trimmed.Substring( 0, space );
			Dictionary<string, string> fields = ReadFields( trimmed );
			
			switch( kind )
			{
			case "common":
				lineHeightPixels = ReadFloat( fields, "lineHeight" );
				textureWidth = Mathf.Max( 1f, ReadFloat( fields, "scaleW" ) );
				textureHeight = Mathf.Max( 1f, ReadFloat( fields, "scaleH" ) );
				break;
				
			case "page":
				textureFile = fields.ContainsKey( "file" ) ? fields["file"] : null;
				break;
				
			case "char":
				int id = (int)ReadFloat( fields, "id" );
				float x = ReadFloat( fields, "x" );
				float y = ReadFloat( fields, "y" );
				float width = ReadFloat( fields, "width" );
				float height = ReadFloat( fields, "height" );
				float xOffset = ReadFloat( fields, "xoffset" );
				float top = lineHeightPixels - ReadFloat( fields, "yoffset" );
				
				BELVONIAFontChar glyph = new BELVONIAFontChar();
				glyph.p0 = new Vector2( xOffset, top ) * BELVONIATexture.PIXEL_SIZE;
				glyph.p1 = new Vector2( xOffset + width, top - height ) * BELVONIATexture.PIXEL_SIZE;
				// Texture rows in the description count down from the top; texture coordinates count up.
				glyph.uv0 = new Vector2( x / textureWidth, 1f - y / textureHeight );
				glyph.uv1 = new Vector2( ( x + width ) / textureWidth, 1f - ( y + height ) / textureHeight );
				glyph.advance = ReadFloat( fields, "xadvance" ) * BELVONIATexture.PIXEL_SIZE;
				glyphs[id] = glyph;
				maxId = Mathf.Max( maxId, id );
				break;
				
			case "kerning":
				BELVONIAFontKerning pair = new BELVONIAFontKerning();
				pair.c0 = (int)ReadFloat( fields, "first" );
				pair.c1 = (int)ReadFloat( fields, "second" );
				pair.amount = ReadFloat( fields, "amount" ) * BELVONIATexture.PIXEL_SIZE;
				kerning.Add( pair );
				break;
			}
		}
		
		// Codes the font does not draw get an empty glyph that does not move the pen.
		chars = new BELVONIAFontChar[maxId + 1];
		for( int i = 0; i < chars.Length; i++ )
		{
			chars[i] = glyphs.ContainsKey( i ) ? glyphs[i] : new BELVONIAFontChar();
		}
		lineHeight = lineHeightPixels * BELVONIATexture.PIXEL_SIZE;
		
		material = new Material( Shader.Find( FONT_SHADER ) );
		Texture texture = textureFile != null ? Resources.Load( textureFile ) as Texture : null;
		material.mainTexture = texture != null ? texture : new Texture2D( (int)textureWidth, (int)textureHeight );
	}
	
	private static Dictionary<string, string> ReadFields( string line )
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach( Match match in FIELD.Matches( line ) )
		{
			fields[match.Groups[1].Value] = match.Groups[2].Value.Trim( '"' );
		}
		return fields;
	}
	
	private static float ReadFloat( Dictionary<string, string> fields, string key )
	{
		string value;
		return fields.TryGetValue( key, out value ) ? float.Parse( value, NumberStyles.Float, CultureInfo.InvariantCulture ) : 0f;
	}
}
