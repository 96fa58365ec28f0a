/*
 * One entry of a battle log, decoded from JSON and re-encodable to the same keys. Besides the
 * logged value, side, damage source, statuses and optional damage, it counts how many hits of its
 * animation have played so far. Hit and ResetHits update that count.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleAction : JsonInfoContainer<BattleActionInfo>
    {
        public int value { get; private set; }
        /// <summary>
        /// Reads through damage, so it only works on actions whose JSON carried a "damage" object.
        /// </summary>
        public DamageResult result { get { return damage.finalResult; } }
        public bool isPlayer { get; private set; }
        public DamageType dmgSource { get; private set; }
        public List<BattleStatus> statuses { get; private set; }

        public BattleDamage damage { get; private set; }
        
        private IDictionary<string, object> _data;

        public int hitCount { get; private set; }
        public bool finalized;

        public void ResetHits()
        {
            hitCount = 0;
        }

        /// <summary>
        /// Counts one more hit and tells whether response animations remain; with three response
        /// animations, the first two calls return true and the third returns false.
        /// </summary>
        public bool Hit()
        {
            hitCount++;
            return hitCount < info.animation.responseAnimations.Length;
        }

        public bool isLast;

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);

            _data = data;

            value = JsonValuesUtils.GetInt32(data, "value");
            isPlayer = JsonValuesUtils.GetBool(data, "isPlayer");
            dmgSource = JsonValuesUtils.GetEnum<DamageType>(data, "dmgSource");

            statuses = JsonCodingUtils.GetDecodings<BattleStatus>(data, "statuses").ToList();

            // Damage is optional and stays null when the key is missing.
            damage = JsonCodingUtils.GetDecoding<BattleDamage>(data, "damage", null);
        }

        public override void Encode(IDictionary<string, object> data)
        {
            base.Encode(data);
            data.AddOrSet("value", value);
            data.AddOrSet("isPlayer", isPlayer);
            data.AddOrSet("dmgSource", (int) dmgSource);

            // A null damage writes no "damage" key, which Decode reads back as null.
            if (damage != null)
            {
                var damageDict = new Dictionary<string, object>();
                damage.Encode(damageDict);
                data.AddOrSet("damage", damageDict);
            }

            var statusesList = new List<Dictionary<string, object>>();
            statuses.ForEach(s =>
            {
                var statusData = new Dictionary<string, object>();
                s.Encode(statusData);
                statusesList.Add(statusData);
            });

            data.AddOrSet("statuses", statusesList.ToArray());
        }
    }
}
