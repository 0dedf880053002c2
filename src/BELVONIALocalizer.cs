/*
 * Maps keys to per-language texts and asset paths, using static tables loaded from Resources XML
 * files under Localization/<language>/XMLs. Every lookup falls back to returning the key it was
 * given when no entry exists. This includes calls made before InitializeLocalization, since the
 * tables start empty. Sound, texture and animation lookups match only the key's last path segment
 * and return the entry's path attribute, while text lookups match the whole key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BELVONIALocalizer
{
	private const string PATH_SEPARATOR = "/";
	
	private static string _currentLanguage;
	
	public static string CurrentLanguage
	{
		get { return _currentLanguage; }
	}

	private static Dictionary<string,BELVONIATag> _texts = new Dictionary<string, BELVONIATag>();
	private static Dictionary<string,BELVONIATag> _textures = new Dictionary<string, BELVONIATag>();
	private static Dictionary<string,BELVONIATag> _sounds = new Dictionary<string, BELVONIATag>();
	private static Dictionary<string,BELVONIATag> _animations = new Dictionary<string, BELVONIATag>();
	
	public static void InitializeLocalization(string language)
	{
		// Reloads only while playing and only when the language differs from the loaded one; each
		// XML must have a root child named Texts, Textures, Sounds or Animations.
		if(Application.isPlaying && _currentLanguage != language)
		{
			_currentLanguage = language;
			string rootFolder = "Localization/" + language; 
			FPLXML textsXML = new FPLXML((TextAsset)Resources.Load(rootFolder + "/XMLs/Texts"));
			FPLXML texturesXML = new FPLXML((TextAsset)Resources.Load(rootFolder+ "/XMLs/Textures"));
			FPLXML soundsXML = new FPLXML((TextAsset)Resources.Load(rootFolder+ "/XMLs/Sounds"));
			FPLXML animationsXML = new FPLXML((TextAsset)Resources.Load(rootFolder+ "/XMLs/Animations"));
			
			_texts = textsXML.Children["Texts"].Children;
			_textures = texturesXML.Children["Textures"].Children;
			_sounds = soundsXML.Children["Sounds"].Children;
			_animations = animationsXML.Children["Animations"].Children;
		}
	}

	public static string LocalizeSound(string soundKey)
	{
		// Only the file name is matched: "Audio/VO/hello" looks up "hello", but a miss returns the
		// full "Audio/VO/hello".
		string k = GetFileName(soundKey);
			
		if(_sounds.ContainsKey(k)){
			return _sounds[k].Attributes["path"];
		}else{
			return soundKey;
		}
	}

	public static BELVONIATag LocalizeTextData(string textKey)
	{
		if(_texts.ContainsKey(textKey))
		{
			return _texts[textKey];
		}
		return null;
	}

	public static string LocalizeText(string textKey)
	{	
		// Unlike the path lookups, the key is matched whole, without GetFileName.
		if(_texts.ContainsKey(textKey)){
			return _texts[textKey].Attributes["text"];
		}else{
			return textKey;
		}
	}
	
	/// <summary>
	/// Returns false and leaves belvoniaText unchanged when not playing or when its current text is not
	/// a key. An attribute missing from the entry keeps the component's current value.
	/// </summary>
	public static bool LocalizeText(BELVONIAText belvoniaText)
	{	
		if(Application.isPlaying && _texts.ContainsKey(belvoniaText.Text))
		{
			BELVONIATag tag = _texts[belvoniaText.Text];
			string text			= tag.GetStringAttribute	("text"				, belvoniaText.Text		);
			TextAnchor anchor	= (TextAnchor)tag.GetEnumAttribute	("anchor"			, belvoniaText.Anchor	);
			bool kerning		= tag.GetBoolAttribute	("kerning"			, belvoniaText.Kerning	);
			Vector3 position	= tag.GetVectorAttribute	("position"			, belvoniaText.transform.localPosition	);
			Vector3 scale		= tag.GetVectorAttribute	("scale"			, belvoniaText.transform.localScale	);
			Vector3 rotation	= tag.GetVectorAttribute	("rotation"			, belvoniaText.transform.localRotation.eulerAngles	);
			Color color		    = tag.GetColorAttribute 	("color"			, belvoniaText.Color		);
			bool useGradient	= tag.GetBoolAttribute	("useGradient"		, belvoniaText.UseBottonColorGradient	);
			Color color2	    = tag.GetColorAttribute 	("color2"			, belvoniaText.BottomColor		);
			belvoniaText.Init(text,anchor,kerning,position,scale,rotation,color,useGradient,color2);
			return true;
		}
		return false;
	}
	
	public static string LocalizeTexture(string textureKey)
	{
		string k = GetFileName(textureKey);
		if(_textures.ContainsKey(k)){
			return _textures[k].Attributes["path"];
		}else{
			return textureKey;
		}

	}
	
	public static string LocalizeAnimation(string animationKey)
	{
		string k = GetFileName(animationKey);
		if(_animations.ContainsKey(k)){
			return _animations[k].Attributes["path"];
		}else{
			return animationKey;
		}

	}
	
	private static string GetFileName( string filePath )
	{
		// Returns the text after the last "/", or the whole string when there is none: "a/b/c"
		// gives "c", and "a/" gives an empty string.
		return filePath.Contains( PATH_SEPARATOR ) ? filePath.Substring( filePath.LastIndexOf( PATH_SEPARATOR ) + 1 ) : filePath;
	}
}
