/*
 * Holds one parsed XML element as a name, raw attribute strings and child elements, and turns
 * attribute strings into bools, ints, floats, colours, vectors and enum values when asked. Each
 * typed getter reads the raw string through GetStringAttribute and falls back to the caller's
 * default only when the attribute is absent. A value that is present but cannot be parsed goes to
 * the parser anyway, so its exception reaches the caller. Numbers are read with the invariant
 * culture, so "0.5" reads the same under any system locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One XML element: its attributes and its child elements. Children holds the first child of each
/// name and ChildrenList every child of each name; the XML is written from ChildrenList.
/// Colours are written "r,g,b[,a]" and vectors "x,y[,z]", with components from 0 to 1 for colours.
/// </summary>
public class BELVONIATag
{
	private string _name;
	private Dictionary<string, string> _attributes = new Dictionary<string, string>();
	private Dictionary<string, BELVONIATag> _children = new Dictionary<string, BELVONIATag>();
	private Dictionary<string, List<BELVONIATag>> _childrenList = new Dictionary<string, List<BELVONIATag>>();
	
	public BELVONIATag(string name)
	{
		_name = name;
	}
	
	public string Name
	{
		get { return _name; }
	}
	
	public Dictionary<string, string> Attributes
	{
		get { return _attributes; }
	}
	
	public Dictionary<string, BELVONIATag> Children
	{
		get { return _children; }
	}
	
	public Dictionary<string, List<BELVONIATag>> ChildrenList
	{
		get { return _childrenList; }
	}
	
	public void AddChild(BELVONIATag child)
	{
		// Only the first child of a name goes into Children. Later children with that name are
		// only appended to ChildrenList, so Children["Level"] gives the first Level.
		if(!_children.ContainsKey(child.Name))
		{
			_children[child.Name] = child;
		}
		
		if(!_childrenList.ContainsKey(child.Name))
		{
			_childrenList[child.Name] = new List<BELVONIATag>();
		}
		_childrenList[child.Name].Add(child);
	}
	
	public void SetStringAttribute(string name, string value)
	{
		_attributes[name] = value;
	}
	
	public string GetStringAttribute(string name)
	{
		return GetStringAttribute(name, null);
	}
	
	public string GetStringAttribute(string name, string defaultValue)
	{
		string value;
		return _attributes.TryGetValue(name, out value) ? value : defaultValue;
	}
	
	public bool GetBoolAttribute(string name, bool defaultValue)
	{
		string value = GetStringAttribute(name);
		if(value == null)
		{
			return defaultValue;
		}
		value = value.Trim();
		// Once the attribute is present, any value other than "1" or "true" in any case (for
		// example "yes" or "0") reads as false, not as the default.
		return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
	}
	
	public int GetIntAttribute(string name, int defaultValue)
	{
		string value = GetStringAttribute(name);
		return value != null ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
	}
	
	public float GetFloatAttribute(string name)
	{
		return GetFloatAttribute(name, 0f);
	}
	
	public float GetFloatAttribute(string name, float defaultValue)
	{
		string value = GetStringAttribute(name);
		return value != null ? ParseFloat(value) : defaultValue;
	}
	
	public Color GetColorAttribute(string name, Color defaultValue)
	{
		string value = GetStringAttribute(name);
		if(value == null)
		{
			return defaultValue;
		}
		float[] c = ParseFloats(value);
		// "1,0,0" gives opaque red with alpha 1; a value with fewer than three parts throws on the
		// indexing.
		return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
	}
	
	public Vector3 GetVectorAttribute(string name, Vector3 defaultValue)
	{
		string value = GetStringAttribute(name);
		if(value == null)
		{
			return defaultValue;
		}
		float[] v = ParseFloats(value);
		// "2,3" gives (2, 3, 0).
		return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
	}
	
	/// <summary>
	/// The value of the enum type of defaultValue named by the attribute (names match ignoring case).
	/// </summary>
	public object GetEnumAttribute(string name, Enum defaultValue)
	{
		string value = GetStringAttribute(name);
		return value != null ? Enum.Parse(defaultValue.GetType(), value.Trim(), true) : defaultValue;
	}
	
	private static float ParseFloat(string value)
	{
		return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
	}
	
	private static float[] ParseFloats(string value)
	{
		// Empty entries are kept, so "1,,2" yields an empty part that ParseFloat rejects.
		string[] parts = value.Split(',');
		float[] result = new float[parts.Length];
		for(int i = 0; i < parts.Length; i++)
		{
			result[i] = ParseFloat(parts[i]);
		}
		return result;
	}
}
