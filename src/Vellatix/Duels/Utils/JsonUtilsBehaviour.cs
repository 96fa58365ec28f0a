/*
 * Extension methods that turn JSON dictionaries into MonoBehaviour instances. Each one finds the
 * DB item named by "info", loads the asset stored on it under a prefab key (default "Prefab"),
 * clones it, and has the clone decode the same dictionary. GetBehaviour does this for a child
 * dictionary under a key. GetBehaviours does it for each entry of a child list.
 */
using System.Collections.Generic;
using Vellatix.Json;
using System.Linq;

namespace Vellatix.Duels
{
    public static class JsonUtilsBehaviour
    {
        public static B ToBehaviour<T, B>(this IDictionary<string, object> data, string prefabKey)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            var info = DB.GetItem<T>(data.GetString("info"));
            var value = DBUtils.Load<B>(info, prefabKey).Clone<B>();
            // Decode runs on the value Clone returns, not on the loaded prefab. The
            // JsonDecodingBehaviour base resolves info again from the same data.
            value.Decode(data);
            return value;
        }

        public static B ToBehaviour<T, B>(this IDictionary<string, object> data)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            // Overloads without a prefabKey pass the literal "Prefab".
            return data.ToBehaviour<T, B>("Prefab");
        }

        public static B GetBehaviour<T, B>(this IDictionary<string, object> data, string key, string prefabKey)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            var item = data.GetChild<IDictionary<string, object>>(key);
            return item.ToBehaviour<T, B>(prefabKey);
        }

        public static B GetBehaviour<T, B>(this IDictionary<string, object> data, string key)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            return data.GetBehaviour<T, B>(key, "Prefab");
        }

        public static IEnumerable<B> GetBehaviours<T, B>(this IDictionary<string, object> data, string key, string prefabKey)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            // Results are gathered eagerly, so every entry is loaded, cloned and decoded before
            // the method returns, not during enumeration.
            var items = new List<B>();

            data.GetChildren<IDictionary<string, object>>(key).ForEach(json =>
            {
                var info = json.GetDBItem<T>("info");
                var value = DBUtils.Load<B>(info, prefabKey).Clone<B>();
                value.Decode(json);
                items.Add(value);
            });

            return items.ToArray();
        }

        public static IEnumerable<B> GetBehaviours<T, B>(this IDictionary<string, object> data, string key)
            where T : DBItem
            where B : JsonDecodingBehaviour<T>
        {
            return data.GetBehaviours<T, B>(key, "Prefab");
        }
    }
}
