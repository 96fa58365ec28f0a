/*
 * A MonoBehaviour base that resolves its DB item from the "info" key of a JSON dictionary.
 * Subclasses extend Decode to read more fields.
 */
using Vellatix.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class JsonDecodingBehaviour<T> : MonoBehaviour, IJsonDecoding
        where T : DBItem
    {
        public T info
        {
            get;
            protected set;
        }

        public virtual void Decode(IDictionary<string, object> data)
        {
            info = data.GetDBItem<T>("info");
        }
    }
}
