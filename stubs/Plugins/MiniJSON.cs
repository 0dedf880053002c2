// Stand-in for the MiniJSON script: JSON text to and from Hashtable, ArrayList, double, string, bool and null, through System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
    // Writes text as MiniJSON did: characters outside ASCII and HTML ones are left as they are.
    private static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Decodes JSON text into Hashtable (objects), ArrayList (arrays), double (numbers), string, bool and null;
    // returns null when the text is not valid JSON.
    public static object jsonDecode(string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    // Encodes Hashtables (any IDictionary), ArrayLists (any IEnumerable), strings, numbers, bools and null;
    // returns null for values that have no JSON form.
    public static string jsonEncode(object json)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriterOptions))
            {
                if (!WriteValue(writer, json))
                {
                    return null;
                }
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static object ToObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
        case JsonValueKind.Object:
            Hashtable table = new Hashtable();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                table[property.Name] = ToObject(property.Value);
            }
            return table;
        case JsonValueKind.Array:
            ArrayList list = new ArrayList();
            foreach (JsonElement item in element.EnumerateArray())
            {
                list.Add(ToObject(item));
            }
            return list;
        case JsonValueKind.String:
            return element.GetString();
        case JsonValueKind.Number:
            return element.GetDouble();
        case JsonValueKind.True:
            return true;
        case JsonValueKind.False:
            return false;
        default:
            return null;
        }
    }

    private static bool WriteValue(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else if (value is string || value is char)
        {
            writer.WriteStringValue(value.ToString());
        }
        else if (value is bool)
        {
            writer.WriteBooleanValue((bool)value);
        }
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                if (!WriteValue(writer, entry.Value))
                {
                    return false;
                }
            }
            writer.WriteEndObject();
        }
        else if (value is IEnumerable)
        {
            writer.WriteStartArray();
            foreach (object item in (IEnumerable)value)
            {
                if (!WriteValue(writer, item))
                {
                    return false;
                }
            }
            writer.WriteEndArray();
        }
        else if (value is IConvertible && !(value is DateTime))
        {
            writer.WriteNumberValue(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
        }
        else
        {
            return false;
        }
        return true;
    }
}
