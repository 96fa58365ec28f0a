/*
 * A plain-object base that decodes its DB item from "info" and encodes it back as that item's
 * name.
 */
using Vellatix.Json;
using System.Collections.Generic;

namespace Vellatix.Duels
{
    public class JsonInfoContainer<T> : IJsonDecoding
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

        public virtual void Encode(IDictionary<string, object> data)
        {
            // Only the name is written, which mirrors the lookup in Decode. info must already be
            // set.
            data.AddOrSet("info", info.name);
        }
    }
}
