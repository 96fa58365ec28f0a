/*
 * Battle status entry. The base container decodes first, then the turn count, target, optional
 * damage and owner flags are read. Encode mirrors this, nesting damage as its own dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Duels {
    public class BattleStatus : JsonInfoContainer<StatusInfo> {
        /// <summary>
        /// Publicly settable, unlike the other fields, so callers can count it down.
        /// </summary>
        public int remain { get; set; }
        public DamageTarget target { get; private set; }
        public BattleDamage damage { get; private set; }
        public bool isPlayer { get; private set; }
        public bool isNew { get; private set; }

        IDictionary<string, object> _data;

        public override void Decode(IDictionary<string, object> data) {
            base.Decode(data);
            _data = data;

            remain = data.GetInt32("remain", 0);
            target = data.GetEnum("target", DamageTarget.Nemesis);
            // Null when the data has no "damage" key.
            damage = data.GetDecoding<BattleDamage>("damage", null);
            isPlayer = data.GetBool("isPlayer", false);
            isNew = data.GetBool("isNew", false);
        }

        public override void Encode(IDictionary<string, object> data) {
            base.Encode(data);
            data.AddOrSet("remain", remain);
            data.AddOrSet("target", (int) target);
            // The key is omitted when damage is null, which Decode turns back into null.
            if (damage != null) {
                var damageData = new Dictionary<string, object>();
                damage.Encode(damageData);
                data.AddOrSet("damage", damageData);
            }
            data.AddOrSet("isPlayer", isPlayer);
            data.AddOrSet("isNew", isNew);
        }
    }
}
