/*
 * Copies, creates and reads JSON-shaped dictionaries built from IDictionary<string, object>, lists
 * and plain values. CloneJsonObject and CopyFrom recurse through CloneValue, so nested
 * dictionaries and lists come out as new objects while leaf values are shared. GetEnumerable and
 * Set convert list items through the converter delegates declared with MiniJSON.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix
{
    public static class JsonUtils
    {
        /// <summary>
        /// Returns a new empty Hash; the receiver itself is never read.
        /// </summary>
        public static IDictionary<string, object> CreateEmpty(this IDictionary<string, object> jsonObject)
        {
            return new Hash();
        }

        public static Hash CloneJsonObject(this IDictionary<string, object> jsonObject)
        {
            var clone = new Hash();
            clone.CopyFrom(jsonObject);
            return clone;
        }

        public static void CopyFrom(this IDictionary<string, object> jsonObject, IDictionary<string, object> source)
        {
            // Existing entries are cleared first, so the target ends up holding only the source's
            // keys.
            jsonObject.Clear();
            foreach(var pair in source)
                jsonObject[pair.Key] = CloneValue(pair.Value);
        }

        static object CloneValue(object jsonValue)
        {
            if(jsonValue is IDictionary<string, object> child)
                return child.CloneJsonObject();
            // Any IList, arrays included, becomes a List<object>; strings are not IList and are
            // returned as they are.
            if(jsonValue is IList list)
            {
                var clone = new List<object>();
                foreach(var item in list)
                    clone.Add(CloneValue(item));
                return clone;
            }
            return jsonValue;
        }

        public static T GetChildOrCreate<T>(this IDictionary<string, object> json, string key) where T : class, IDictionary<string, object>, new()
        {
            var child = json.GetChild<T>(key);
            // When GetChild yields null, a new T is stored under key, so later calls find that
            // same object.
            if(child == null)
                json[key] = child = new T();
            return child;
        }

        public static Hash GetChildOrCreate(this IDictionary<string, object> json, string key)
        {
            return json.GetChildOrCreate<Hash>(key);
        }

        public static IEnumerable<T> GetEnumerable<T>(this IDictionary<string, object> jsonObject, TryConvertFromJsonFormat<T> format, string key)
        {
            jsonObject.CheckJsonObject();
            object jsonValue;
            // Strings are IEnumerable but are rejected, so "abc" does not yield its characters.
            // Because this is an iterator, nothing here runs, CheckJsonObject included, until
            // enumeration starts.
            if(!jsonObject.TryGetValue(key, out jsonValue) || !(jsonValue is IEnumerable) || jsonValue is string)
                yield break;

            foreach(var item in (IEnumerable)jsonValue)
            {
                T value;
                if(format(item, out value))
                    yield return value;
            }
        }

        public static void Set<T>(this IDictionary<string, object> jsonObject, TryConvertToJsonFormat<T> format, string key, IEnumerable<T> values)
        {
            jsonObject.CheckJsonObject();
            var list = new List<object>();
            foreach(var value in values)
            {
                object jsonValue;
                // A failed conversion stores null, so list positions still match the input order.
                list.Add(format(value, out jsonValue) ? jsonValue : null);
            }
            jsonObject[key] = list;
        }
    }
}
