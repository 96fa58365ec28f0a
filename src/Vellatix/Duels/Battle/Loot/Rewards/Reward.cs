/*
 * Base for loot rewards decoded from JSON. ByType picks the concrete subclass from the "type"
 * string and GetRewardDecodings applies it to every child under a key. Subclasses call base.Decode
 * first, then read their own "reward" field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    [Serializable]
    public abstract class Reward : IJsonDecoding
    {
        public string type { get; set; }

        public bool isWinstreakReward;

        /// <summary>
        /// Exact, case-sensitive match on four type names; a missing "type" is read as an empty
        /// string and falls through.
        /// </summary>
        public static Reward ByType(IDictionary<string, object> jsonObject)
        {
            string t = jsonObject.GetString("type", string.Empty);

            if (t == "CharacterPart")
                return jsonObject.CreateDecoding<CharacterPartReward>();

            if (t == "MasteryPoint")
                return jsonObject.CreateDecoding<MasteryPointReward>();

            if (t == "Key")
                return jsonObject.CreateDecoding<KeyReward>();

            if (t == "Relegation")
                return jsonObject.CreateDecoding<RelegationReward>();
            // Any unrecognised type yields null instead of throwing.
            return null;
        }

        public static Reward[] GetRewardDecodings(IDictionary<string, object> json, string key)
        {
            List<Reward> rewards = new List<Reward>();

            json
                .GetChildren<IDictionary<string, object>>(key)
                .ForEach(child =>
                {
                    Reward reward = Reward.ByType(child);
                    // Nulls are dropped, so a list of three children with one unknown type returns
                    // a two-element array in the original order.
                    if (reward != null)
                    {
                        rewards.Add(reward);
                    }
                });

            return rewards.ToArray();
        }

        public virtual void Decode(IDictionary<string, object> jsonObject)
        {
            type = jsonObject.GetString("type", string.Empty);
        }
    }
}
