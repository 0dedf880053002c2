// Stand-in for the MiniJsonExtensions helpers that come with MiniJSON: JSON text read as a Hashtable.
using System.Collections;

public static class MiniJsonExtensions
{
    // The JSON object in the text as a Hashtable; null when the text is not a JSON object.
    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}
