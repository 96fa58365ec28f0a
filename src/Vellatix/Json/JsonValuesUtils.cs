/*
 * Typed readers for JSON-like dictionaries: each Get method passes a key, a default and a matching
 * try-convert function to GetValue or GetEnumerable. Numbers, strings and booleans go through
 * Convert.ChangeType under the invariant culture, enums take case-insensitive names or numbers,
 * dates take DateTime objects or parsed strings, and database items are looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Vellatix.Json
{
    public static class JsonValuesUtils
    {
        public static bool ConvertTo<T>(object jsonValue, out T value)
        {
            value = default(T);
            // A null value never converts, so the caller gets default(T) and false.
            if(jsonValue == null)
                return false;

            try
            {
                // For example a long 3 becomes int 3, and the string "2.5" becomes float 2.5 on
                // any machine culture; "abc" to int throws FormatException and a long 3000000000
                // to int throws OverflowException, both returning false.
                value = (T)Convert.ChangeType(jsonValue, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch(Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                // Only these three conversion failures are caught; any other exception reaches the
                // caller.
                return false;
            }
        }

        public static bool ConvertToEnum<T>(object jsonValue, out T value) where T : struct, Enum
        {
            value = default(T);
            // Names match case-insensitively, so "fire" and "Fire" both give DamageType.Fire;
            // Enum.TryParse also accepts numeric strings.
            if(jsonValue is string s)
                return Enum.TryParse(s, true, out value);

            long number;
            if(!ConvertTo(jsonValue, out number))
                return false;

            // Enum.ToObject does not check that the number names a declared member, so 99 gives an
            // enum value of 99.
            value = (T)Enum.ToObject(typeof(T), number);
            return true;
        }

        static TryConvertFromJsonFormat<DateTime> ConvertToDateTime(DateTimeStyles styles)
        {
            return (object jsonValue, out DateTime value) =>
            {
                if(jsonValue is DateTime d)
                {
                    // A DateTime already in the data is passed through, converted to UTC only when
                    // the styles ask for it.
                    value = (styles & DateTimeStyles.AdjustToUniversal) != 0 ? d.ToUniversalTime() : d;
                    return true;
                }
                // A value that is not a string becomes null through the as cast, and TryParse then
                // returns false.
                return DateTime.TryParse(jsonValue as string, CultureInfo.InvariantCulture, styles, out value);
            };
        }

        public static string GetString(this IDictionary<string, object> json, string key, string defaultValue = null)
        {
            return json.GetValue<string>(ConvertTo, key, defaultValue);
        }

        public static int GetInt32(this IDictionary<string, object> json, string key, int defaultValue = 0)
        {
            return json.GetValue<int>(ConvertTo, key, defaultValue);
        }

        public static long GetInt64(this IDictionary<string, object> json, string key, long defaultValue = 0)
        {
            return json.GetValue<long>(ConvertTo, key, defaultValue);
        }

        public static float GetSingle(this IDictionary<string, object> json, string key, float defaultValue = 0)
        {
            return json.GetValue<float>(ConvertTo, key, defaultValue);
        }

        public static double GetDouble(this IDictionary<string, object> json, string key, double defaultValue = 0)
        {
            return json.GetValue<double>(ConvertTo, key, defaultValue);
        }

        public static bool GetBool(this IDictionary<string, object> json, string key, bool defaultValue = false)
        {
            return json.GetValue<bool>(ConvertTo, key, defaultValue);
        }

        public static T GetEnum<T>(this IDictionary<string, object> json, string key, T defaultValue = default(T)) where T : struct, Enum
        {
            return json.GetValue<T>(ConvertToEnum, key, defaultValue);
        }

        public static DateTime GetDateTime(this IDictionary<string, object> json, string key, DateTime defaultValue = default(DateTime))
        {
            // RoundtripKind keeps the kind an ISO string declares, such as UTC for a trailing Z.
            return json.GetValue(ConvertToDateTime(DateTimeStyles.RoundtripKind), key, defaultValue);
        }

        public static DateTime GetUtcDateTime(this IDictionary<string, object> json, string key, DateTime defaultValue = default(DateTime))
        {
            // Strings without an offset are read as UTC and the parsed result has UTC kind.
            return json.GetValue(ConvertToDateTime(DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal), key, defaultValue);
        }

        public static T GetDBItem<T>(this IDictionary<string, object> json, string key, T defaultValue = null) where T : DBItem
        {
            // A missing or unknown name gives the default; the name is read through GetString, so
            // non-string values are converted first.
            return DB.GetItem<T>(json.GetString(key)) ?? defaultValue;
        }

        public static IEnumerable<T> GetDBItems<T>(this IDictionary<string, object> json, string key) where T : DBItem
        {
            foreach(var name in json.GetEnumerable<string>(ConvertTo, key))
            {
                var item = DB.GetItem<T>(name);
                // Names with no database item are skipped, so the result can be shorter than the
                // source list.
                if(item != null)
                    yield return item;
            }
        }

        public static T GetChild<T>(this IDictionary<string, object> json, string key, T defaultValue = null) where T : class
        {
            return json.GetValue<T>(JsonBaseUtils.TryCastFrom, key, defaultValue);
        }

        public static IDictionary<string, object> GetChild(this IDictionary<string, object> json, string key)
        {
            return json.GetChild<IDictionary<string, object>>(key);
        }

        public static IEnumerable<T> GetChildren<T>(this IDictionary<string, object> json, string key)
        {
            return json.GetEnumerable<T>(JsonBaseUtils.TryCastFrom, key);
        }

        public static T[] GetArray<T>(this IDictionary<string, object> json, string key, T[] defaultValue = null)
        {
            object value;
            // Only an enumerable value yields an array; a missing key or a scalar gives
            // defaultValue. A string is enumerable too, so a string value goes on to GetChildren.
            return json.TryGetValue(key, out value) && value is System.Collections.IEnumerable
                ? new List<T>(json.GetChildren<T>(key)).ToArray()
                : defaultValue;
        }
    }
}
