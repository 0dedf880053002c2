/*
 * Parses XML text into a tree of BELVONIATags under an unnamed root tag, and writes that tree back
 * as an XML fragment. Parse walks the reader with a stack of open tags: each element becomes a
 * child of the tag on top, and only a non-empty element is pushed, staying there until its end tag
 * pops it. GetStringXML recurses through the children in the same way, and SavePreferences and
 * LoadFromPreferences pass that text through PlayerPrefs.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// An XML document: its top-level elements as BELVONIATags. Reads a text asset or a string (malformed
/// XML throws XmlException), writes itself back as text and keeps that text in PlayerPrefs.
/// </summary>
public class FPLXML
{
	/// <summary>
	/// The root has an empty name and is never written itself; only its children form the
	/// document's top level.
	/// </summary>
	private BELVONIATag _root = new BELVONIATag(string.Empty);
	
	public FPLXML()
	{
	}
	
	public FPLXML(TextAsset xmlAsset) : this(xmlAsset.text)
	{
	}
	
	public FPLXML(string xmlText)
	{
		Parse(xmlText);
	}
	
	public Dictionary<string, BELVONIATag> Children
	{
		get { return _root.Children; }
	}
	
	public void AddChild(BELVONIATag child)
	{
		_root.AddChild(child);
	}
	
	public string GetStringXML()
	{
		StringBuilder result = new StringBuilder();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		// Fragment conformance lets the writer emit several top-level elements, matching the
		// fragment mode that Parse reads with.
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		using(XmlWriter writer = XmlWriter.Create(result, settings))
		{
			WriteChildren(writer, _root);
		}
		return result.ToString();
	}
	
	public void SavePreferences(string prefsKey)
	{
		PlayerPrefs.SetString(prefsKey, GetStringXML());
		PlayerPrefs.Save();
	}
	
	public void LoadFromPreferences(string prefsKey)
	{
		// A new root drops the earlier tags, so loading replaces the document instead of adding to
		// it; a missing key reads as empty text.
		_root = new BELVONIATag(string.Empty);
		Parse(PlayerPrefs.GetString(prefsKey, string.Empty));
	}
	
	private void Parse(string xmlText)
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.ConformanceLevel = ConformanceLevel.Fragment;
		settings.IgnoreComments = true;
		settings.IgnoreWhitespace = true;
		
		Stack<BELVONIATag> open = new Stack<BELVONIATag>();
		open.Push(_root);
		using(XmlReader reader = XmlReader.Create(new StringReader(xmlText), settings))
		{
			while(reader.Read())
			{
				if(reader.NodeType == XmlNodeType.Element)
				{
					BELVONIATag tag = new BELVONIATag(reader.Name);
					// Read before the attribute loop, because once the reader moves onto an
					// attribute it no longer describes the element.
					bool isEmpty = reader.IsEmptyElement;
					while(reader.MoveToNextAttribute())
					{
						tag.SetStringAttribute(reader.Name, reader.Value);
					}
					open.Peek().AddChild(tag);
					// A self-closing element such as <a/> has no EndElement node, so pushing it
					// would leave it open and nest its later siblings inside it.
					if(!isEmpty)
					{
						open.Push(tag);
					}
				}
				else if(reader.NodeType == XmlNodeType.EndElement)
				{
					open.Pop();
				}
			}
		}
	}
	
	private static void WriteChildren(XmlWriter writer, BELVONIATag parent)
	{
		foreach(List<BELVONIATag> children in parent.ChildrenList.Values)
		{
			foreach(BELVONIATag child in children)
			{
				writer.WriteStartElement(child.Name);
				foreach(KeyValuePair<string, string> attribute in child.Attributes)
				{
					writer.WriteAttributeString(attribute.Key, attribute.Value);
				}
				WriteChildren(writer, child);
				writer.WriteEndElement();
			}
		}
	}
}
