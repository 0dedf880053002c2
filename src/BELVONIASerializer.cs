/*
 * Converts objects to and from XML text with XmlSerializer, going through UTF-8 bytes in memory.
 * The XML text can be written to a file or to PlayerPrefs under a key, and read back from either.
 * The load methods take a default object that picks the target type, and that object is returned
 * unchanged when the file or key is missing.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class BELVONIASerializer {

	private static string UTF8ByteArrayToString(byte[] characters) {
        UTF8Encoding encoding = new UTF8Encoding ();
    	return encoding.GetString(characters);
	}
 
    private static byte[] StringToUTF8ByteArray(string pXmlString) {
        UTF8Encoding encoding = new UTF8Encoding ();
        return encoding.GetBytes(pXmlString);
    }
 	
    /// <summary>
    /// The serializer is built for the runtime type, so a derived object is written with its own
    /// members; a null argument throws at GetType.
    /// </summary>
    public static string SerializeObject(object pObject) {
          
    	using(MemoryStream memoryStream = new MemoryStream())
		{
            XmlSerializer xs = new XmlSerializer(pObject.GetType());
			Debug.Log("!!!!!!!!!!!!Serializer created with: " + pObject.GetType().ToString());
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xs.Serialize(xmlTextWriter, pObject);
		    return UTF8ByteArrayToString(memoryStream.ToArray ());
		}
    }
     
    public static object DeserializeObject(string data, System.Type objectType) {
      	XmlSerializer xs = new XmlSerializer(objectType);
        byte[] byteArray = StringToUTF8ByteArray(data);

		using(MemoryStream memoryStream = new System.IO.MemoryStream(byteArray))
		{
			return xs.Deserialize (memoryStream);
		}
    }
 	
    /// <summary>
    /// File.CreateText replaces any existing file at the path.
    /// </summary>
    public static void SerializeObjectToFile(object pObject, string filePath) {
	    using(StreamWriter streamWriter = File.CreateText(filePath))
		{
             string objectSerialized = SerializeObject(pObject);
		    streamWriter.Write(objectSerialized);
		    streamWriter.Close();
		}
    }
	
	public static void SerializeObjectToPlayerPrefs(object pObject, string keyName)
	{
		string objectSerialized = SerializeObject(pObject);
		PlayerPrefs.SetString(keyName, objectSerialized);
	}
	
    /// <summary>
    /// defaultObject must be non-null even when the file exists, since its type is still needed
    /// then; the result is a new object that the caller must cast.
    /// </summary>
    public static object DeserializeObjectFromFile(object defaultObject, string filePath) {
    	if ( File.Exists( filePath ) )
		{
            using(StreamReader streamReader = File.OpenText(filePath))
            {
                string data = streamReader.ReadToEnd();
                streamReader.Close();
                return DeserializeObject(data, defaultObject.GetType());
            }
		}
		return defaultObject;
    }
	
	public static object DeserializeObjectFromPlayerPrefs(object defaultObject, string keyName)
	{
    	if (PlayerPrefs.HasKey(keyName) )
		{
            string data = PlayerPrefs.GetString(keyName);
            return DeserializeObject(data, defaultObject.GetType());
		}
		return defaultObject;
	}
}
