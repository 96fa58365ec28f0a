/*
 * Converts between JSON text and plain object graphs using System.Text.Json. jsonDecode parses
 * into a JsonDocument, and FromElement walks it recursively into Hash, List<object>, strings,
 * booleans and long or double numbers. jsonEncode passes any object graph through Write into a
 * Utf8JsonWriter over a memory buffer and returns the UTF-8 text. Deserialize and Serialize are
 * aliases of these two. The interfaces and converter delegates use the same IDictionary<string,
 * object> shape.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Vellatix.Json
{
    public interface IJsonDecoding
    {
        void Decode(IDictionary<string, object> json);
    }

    public interface IJsonCoding
    {
        void Encode(IDictionary<string, object> json);
    }

    /// <summary>
    /// Returning false marks jsonValue as unconvertible, and JsonUtils.GetEnumerable then skips
    /// that item.
    /// </summary>
    public delegate bool TryConvertFromJsonFormat<T>(object jsonValue, out T value);

    /// <summary>
    /// Returning false marks value as unconvertible, and JsonUtils.Set then stores null at that
    /// position.
    /// </summary>
    public delegate bool TryConvertToJsonFormat<T>(T value, out object jsonValue);

    // objects decode as Hash, arrays as List<object>, integers as long, other numbers as double
    public static class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            // Null or empty input returns null without parsing, the same result as malformed JSON
            // caught below.
            if(string.IsNullOrEmpty(json))
                return null;

            try
            {
                // FromElement has to finish inside the using block, because elements of a disposed
                // JsonDocument can no longer be read.
                using(var document = JsonDocument.Parse(json))
                    return FromElement(document.RootElement);
            }
            catch(JsonException)
            {
                return null;
            }
        }

        public static string jsonEncode(this object json)
        {
            var stream = new MemoryStream();
            // UnsafeRelaxedJsonEscaping leaves non-ASCII letters and characters such as < and >
            // unescaped.
            using(var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, json);
            // The buffer is read only after the using block disposes the writer, which flushes its
            // pending bytes into the stream.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static object Deserialize(string json)
        {
            return jsonDecode(json);
        }

        public static string Serialize(object obj)
        {
            return jsonEncode(obj);
        }

        static object FromElement(JsonElement element)
        {
            switch(element.ValueKind)
            {
                case JsonValueKind.Object:
                    var hash = new Hash();
                    foreach(var property in element.EnumerateObject())
                        hash[property.Name] = FromElement(property.Value);
                    return hash;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach(var item in element.EnumerateArray())
                        list.Add(FromElement(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    // Integers that fit in a long stay exact, so 42 becomes 42L; fractions such as
                    // 1.5 and values beyond the long range become double.
                    return element.TryGetInt64(out l) ? (object)l : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
            }
            return null;
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            // The order of the branches matters. string comes before IEnumerable, so text is not
            // written as an array of chars. Enum comes before the integer test because enums are
            // IConvertible and report their underlying integral type code. Both dictionary tests
            // come before IEnumerable, so maps become objects rather than arrays of pairs. SByte
            // through Int64 covers sbyte, byte, short, ushort, int, uint and long. Anything
            // unmatched is written as its ToString() string.
            if(value == null)
                writer.WriteNullValue();
            else if(value is string s)
                writer.WriteStringValue(s);
            else if(value is bool b)
                writer.WriteBooleanValue(b);
            else if(value is Enum)
                writer.WriteStringValue(value.ToString());
            else if(value is float f)
                writer.WriteNumberValue(f);
            else if(value is double || value is decimal)
                writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else if(value is ulong u)
                writer.WriteNumberValue(u);
            else if(value is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Int64)
                writer.WriteNumberValue(c.ToInt64(CultureInfo.InvariantCulture));
            else if(value is DateTime d)
                writer.WriteStringValue(d.ToString("o", CultureInfo.InvariantCulture));
            else if(value is IDictionary<string, object> json)
            {
                writer.WriteStartObject();
                foreach(var pair in json)
                {
                    writer.WritePropertyName(pair.Key);
                    Write(writer, pair.Value);
                }
                writer.WriteEndObject();
            }
            else if(value is IDictionary dictionary)
            {
                writer.WriteStartObject();
                foreach(DictionaryEntry entry in dictionary)
                {
                    // Keys of a non-generic dictionary are named with ToString(), so an int key 3
                    // becomes the property "3".
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if(value is IEnumerable enumerable)
            {
                writer.WriteStartArray();
                foreach(var item in enumerable)
                    Write(writer, item);
                writer.WriteEndArray();
            }
            else
                writer.WriteStringValue(value.ToString());
        }
    }
}
