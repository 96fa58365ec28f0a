/*
 * Extension helpers for reading and writing values in JSON objects held as IDictionary<string,
 * object>. Reads pass the raw value through a TryConvertFromJsonFormat delegate into T, with
 * fallbacks to a default value. Writes pass T through a TryConvertToJsonFormat delegate before
 * storing it. JsonCodingUtils builds on these for IJsonCoding types, which are constructed from a
 * dictionary and encode into one, and for IJsonDecoding types, which are constructed empty and
 * then decode. Hash is a dictionary that is read from and printed as JSON text through MiniJSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vellatix.Json
{
    public static class JsonBaseUtils
    {
        public delegate bool TryGetDelegate<T>(IDictionary<string, object> jsonObject, string key, out T value, T defaultValue);

        /// <summary>
        /// The read and write helpers call this first, so a null dictionary fails with the same
        /// exception before any lookup.
        /// </summary>
        public static void CheckJsonObject(this IDictionary<string, object> jsonObject)
        {
            if(jsonObject == null)
                throw new NullReferenceException("JsonObject can't be null");
        }

        /// <summary>
        /// value is reset to default(T) first, so it is defined when the key is missing. A false
        /// result means either a missing key or a failed conversion.
        /// </summary>
        public static bool TryGet<T>(this IDictionary<string, object> jsonObject, TryConvertFromJsonFormat<T> format, string key, out T value)
        {
            CheckJsonObject(jsonObject);
            object jsonValue;
            value = default(T);
            return jsonObject.TryGetValue(key, out jsonValue) && format(jsonValue, out value);
        }

        /// <summary>
        /// On failure, value becomes defaultValue even if format wrote something, and the result is
        /// still false, so callers can tell a fallback from a real hit.
        /// </summary>
        public static bool TryGet<T>(this IDictionary<string, object> jsonObject, TryConvertFromJsonFormat<T> format, string key, out T value, T defaultValue)
        {
            if(!jsonObject.TryGet(format, key, out value))
            {
                value = defaultValue;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only a direct cast is tried, and null gives false. A boxed value of another type also
        /// fails: a boxed long 5 read as int throws InvalidCastException, which is caught, so value
        /// stays 0 and the result is false.
        /// </summary>
        public static bool TryCastFrom<T>(object jsonValue, out T value)
        {
            var result = false;
            value = default(T);
            try
            {
                if(jsonValue != null)
                {
                    value = (T)jsonValue;
                    result = true;
                }
            }
            catch (InvalidCastException)
            {}

            return result;
        }

        public static bool TryGetAndCast<T>(this IDictionary<string, object> jsonObject, string key, out T value, T defaultValue = default(T))
        {
            return jsonObject.TryGet(TryCastFrom, key, out value, defaultValue);
        }

        /// <summary>
        /// Same lookup as TryGet, but it returns the value directly and uses defaultValue for a
        /// missing key or a failed conversion.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> jsonObject, TryConvertFromJsonFormat<T> format, string key, T defaultValue = default(T))
        {
            CheckJsonObject(jsonObject);
            object jsonValue;
            T value;
            if(!jsonObject.TryGetValue(key, out jsonValue) || !format(jsonValue, out value))
                value = defaultValue;

            return value;
        }

        /// <summary>
        /// The bool from tryGet is ignored. The delegate must leave defaultValue in value on
        /// failure, as the TryGet overloads with a default do.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> jsonObject, TryGetDelegate<T> tryGet, string key, T defaultValue = default(T))
        {
            CheckJsonObject(jsonObject);
            T value;
            tryGet(jsonObject, key, out value, defaultValue);
            return value;
        }

        /// <summary>
        /// Writes only when conversion succeeds. On failure, any existing entry under key is left
        /// untouched.
        /// </summary>
        public static bool TrySet<T>(this IDictionary<string, object> jsonObject, TryConvertToJsonFormat<T> format, string key, T value)
        {
            CheckJsonObject(jsonObject);
            object jsonValue;
            
            if(format(value, out jsonValue))
            {
                jsonObject[key] = jsonValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// On failure the key is still written, with defaultJsonValue, and false is returned.
        /// </summary>
        public static bool TrySet<T>(this IDictionary<string, object> jsonObject, TryConvertToJsonFormat<T> format, string key, T value, object defaultJsonValue)
        {
            if(!jsonObject.TrySet(format, key, value))
            {
                jsonObject[key] = defaultJsonValue;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always writes the key: the converted value, or defaultJsonValue (null unless given) when
        /// conversion fails.
        /// </summary>
        public static void Set<T>(this IDictionary<string, object> jsonObject, TryConvertToJsonFormat<T> format, string key, T value, object defaultJsonValue = null)
        {
            CheckJsonObject(jsonObject);
            object jsonValue;
            jsonObject[key] = format(value, out jsonValue) ? jsonValue : defaultJsonValue;
        }

        /// <summary>
        /// TryCastTo always succeeds, so value is stored exactly as passed.
        /// </summary>
        public static void Set(this IDictionary<string, object> jsonObject, string key, object value)
        {
            jsonObject.Set(TryCastTo, key, value);
        }

        public static bool TryCastTo(object value, out object jsonValue)
        {
            jsonValue = value;
            return true;
        }
    }

    public static class JsonCodingUtils
    {
        /// <summary>
        /// Accepts only values that cast to IDictionary&lt;string, object&gt;. T is then built by
        /// passing that dictionary to its constructor through CreateCoding.
        /// </summary>
        public static bool ConvertToCoding<T>(object jsonValue, out T value) where T : IJsonCoding
        {
            IDictionary<string, object> jsonObject;
            
            if(JsonBaseUtils.TryCastFrom(jsonValue, out jsonObject))
            {
                value = jsonObject.CreateCoding<T>();
                return true;
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// The returned converter encodes each coding into a child made by this object's
        /// CreateEmpty, and it always reports success.
        /// </summary>
        public static TryConvertToJsonFormat<T> GetConvertFromCoding<T>(this IDictionary<string, object> jsonObject) where T : IJsonCoding
        {
            return (T coding, out object jsonValue) =>
            {
                var jsonChild = jsonObject.CreateEmpty();
                coding.Encode(jsonChild);
                jsonValue = jsonChild;
                return true;
            };
        }

        /// <summary>
        /// Unlike GetConvertFromCoding, this always encodes into a plain Dictionary.
        /// </summary>
        public static bool ConvertFromCoding(IJsonCoding value, out object jsonValue)
        {
            var obj = new Dictionary<string, object>();
            value.Encode(obj);
            jsonValue = obj;
            return true;
        }

        /// <summary>
        /// T needs a public constructor that takes the dictionary; otherwise
        /// Activator.CreateInstance throws MissingMethodException.
        /// </summary>
        public static T CreateCoding<T>(this IDictionary<string, object> jsonObject) where T : IJsonCoding
        {
            return (T)Activator.CreateInstance(typeof(T), jsonObject);
        }

        public static bool TryGetCoding<T>(this IDictionary<string, object> jsonObject, string key, out T value, T defaultValue = default(T)) where T : IJsonCoding
        {
            return jsonObject.TryGet(ConvertToCoding, key, out value, defaultValue);
        }

        public static T GetCoding<T>(this IDictionary<string, object> jsonObject, string key, T defaultValue = default(T)) where T : IJsonCoding
        {
            return jsonObject.GetValue(ConvertToCoding, key, defaultValue);
        }

        public static void Set(this IDictionary<string, object> jsonObject, string key, IJsonCoding value)
        {
            jsonObject.Set(jsonObject.GetConvertFromCoding<IJsonCoding>(), key, value);
        }

        public static void SetCodings<T>(this IDictionary<string, object> jsonObject, string key, IEnumerable<T> value) where T : IJsonCoding
        {
            jsonObject.Set(jsonObject.GetConvertFromCoding<T>(), key, value);
        }

        public static bool ConvertToDecoding<T>(object jsonValue, out T value) where T : IJsonDecoding
        {
            IDictionary<string, object> jsonObject;

            if(JsonBaseUtils.TryCastFrom(jsonValue, out jsonObject))
            {
                value = jsonObject.CreateDecoding<T>();
                return true;
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// T needs a parameterless constructor. The new instance then fills itself from the
        /// dictionary through Decode.
        /// </summary>
        public static T CreateDecoding<T>(this IDictionary<string, object> jsonObject) where T : IJsonDecoding
        {
            var value = Activator.CreateInstance<T>();
            value.Decode(jsonObject);
            return value;
        }

        public static bool TryGetDecoding<T>(this IDictionary<string, object> jsonObject, string key, out T value, T defaultValue = default(T)) where T : IJsonDecoding
        {
            return jsonObject.TryGet(ConvertToDecoding, key, out value, defaultValue);
        }

        public static T GetDecoding<T>(this IDictionary<string, object> jsonObject, string key, T defaultValue = default(T)) where T : IJsonDecoding
        {
            return jsonObject.GetValue(ConvertToDecoding, key, defaultValue);
        }

        public static IEnumerable<T> GetDecodings<T>(this IDictionary<string, object> jsonObject, string key) where T : IJsonDecoding
        {
            return jsonObject.GetEnumerable<T>(ConvertToDecoding, key);
        }
    }

    public class Hash : Dictionary<string, object>
    {
        /// <summary>
        /// Null or empty text gives an empty Hash. Otherwise the decoded result is returned only if
        /// it is a Hash, so any other decoded shape yields null.
        /// </summary>
        public static Hash FromString(string str)
        {
            return StringUtils.IsNullOrEmpty(str) ? new Hash() : MiniJSON.jsonDecode(str) as Hash;
        }

        /// <summary>
        /// Prints the contents as JSON text instead of the default type name.
        /// </summary>
        public override string ToString()
        {
            return MiniJSON.jsonEncode(this);
        }
    }

}
