/*
 * One chosen battle action with its order index and the body part type it targets, stored under
 * "index" and "partInfo".
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleActionOrderItem : JsonInfoContainer<BattleActionInfo>
    {
        public CharacterPartTypeInfo partType { get; private set; }
        public int index;

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);

            index = JsonValuesUtils.GetInt32(data, "index");
            partType = JsonValuesUtils.GetDBItem<CharacterPartTypeInfo>(data, "partInfo");
        }

        public override void Encode(IDictionary<string, object> data)
        {
            base.Encode(data);
            data.Set("index", index);
            // The part type is written by name and read back as a database item, so it must be set
            // before encoding.
            data.Set("partInfo", partType.name);
        }
    }
}
