/*
 * Reward whose "reward" JSON field is read as an integer amount after the base decoding sets the
 * type.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class KeyReward : Reward
    {
        public int amount { get; private set; }

        public override void Decode(IDictionary<string, object> jsonObject)
        {
            base.Decode(jsonObject);
            amount = jsonObject.GetInt32("reward");
        }
    }
}
