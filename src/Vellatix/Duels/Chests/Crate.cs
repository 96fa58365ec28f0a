/*
 * Holds a crate decoded from JSON: its base info, its reward list, a price that defaults to 0 and
 * an open flag that defaults to false.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class Crate : JsonInfoContainer<CrateInfo>
    {
        public int price;
        public bool isOpen;
        public List<Reward> rewards = new List<Reward>();

        public override void Decode(IDictionary<string, object> json)
        {
            base.Decode(json);
            rewards = Reward.GetRewardDecodings(json, "rewards").ToList();
            price = json.GetInt32("price", 0);
            isOpen = json.GetBool("isOpen", false);
        }
    }
}
