/*
 * A resistance affix decoded from data. The base Decode runs first, then "value" is read as an
 * integer, with 0 as the default.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ResistanceAffix : JsonInfoContainer<ResistanceAffixInfo>
    {
        public int  value { get; protected set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);

            value = data.GetInt32("value", 0);
        }
    }
}
