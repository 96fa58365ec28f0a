/*
 * Decodes a crate offered as a reward, adding only a price that defaults to 0.
 */
using System.Collections.Generic;
using Vellatix.Json;


namespace Vellatix.Duels
{
    public class CrateReward : JsonInfoContainer<CrateInfo>
    {
        public int price;

        public override void Decode(IDictionary<string, object> json)
        {
            base.Decode(json);
            price = json.GetInt32("price", 0);
        }
    }
}
