/*
 * Holds one damage entry that is read from and written to a string-keyed dictionary. Enums are
 * stored as ints and the source item by its name. finalResult reduces the combined result flags to
 * a single outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Duels {
    public class BattleDamage : Vellatix.Json.IJsonDecoding, Vellatix.Json.IJsonCoding {
        public DBItem source { get; private set; }
        public DamageType type { get; private set; }
        public DamageTarget target { get; private set; }
        public DamageResult result { get; private set; }
        public int value { get; private set; }

        /// <summary>
        /// Reset to false by Decode and never written by Encode.
        /// </summary>
        public bool fulfilled { get; set; }

        /// <summary>
        /// The priority order is Success, then Block, then Dodge, then Critical. For example,
        /// Block|Critical gives Block, and None falls through to Success.
        /// </summary>
        public DamageResult finalResult {
            get {
                if ((result & DamageResult.Success) == DamageResult.Success) {
                    return DamageResult.Success;
                }
                if ((result & DamageResult.Block) == DamageResult.Block) {
                    return DamageResult.Block;
                }
                if ((result & DamageResult.Dodge) == DamageResult.Dodge) {
                    return DamageResult.Dodge;
                }
                if ((result & DamageResult.Critical) == DamageResult.Critical) {
                    return DamageResult.Critical;
                }

                return DamageResult.Success;
            }
        }

        /// <summary>
        /// Keys that are absent fall back to the defaults given here: Physical, Nemesis, 0 and
        /// None.
        /// </summary>
        public void Decode(IDictionary<string, object> data) {
            fulfilled = false;
            source = data.GetDBItem<DBItem>("source", null);
            type = data.GetEnum<DamageType>("type", DamageType.Physical);
            target = data.GetEnum<DamageTarget>("target", DamageTarget.Nemesis);
            value = data.GetInt32("value", 0);
            result = data.GetEnum<DamageResult>("result", DamageResult.None);
        }

        public void Encode(IDictionary<string, object> data) {
            data.AddOrSet("source", source != null ? source.name : null);
            data.AddOrSet("type", (int) type);
            data.AddOrSet("target", (int) target);
            data.AddOrSet("value", value);
            data.AddOrSet("result", (int) result);
        }
    }
}
