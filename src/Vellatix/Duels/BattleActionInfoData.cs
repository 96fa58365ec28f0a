/*
 * Plain copy of a battle action's tunable fields, decoded from JSON. BalanceController carries it
 * to BattleActionInfo.UpdateData, together with the name of the asset it targets.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class BattleActionInfoData : IJsonDecoding
    {
        public string name;
        public BattleValueType type;

        public DamageType damageType = DamageType.Physical;

        public QualityInfo qualityInfo;

        public bool isDefault;

        public bool isNotInUse;

        public CharacterStatInfo affectedStat;
        public float multiplier = 1f;

        public StatusInfo statusInfo;
        public int minMasteryPoints = 1;

        public void Decode(IDictionary<string, object> data)
        {
            // The name comes from the "_name" key and defaults to an empty string;
            // BalanceController uses it to find the asset.
            name = JsonValuesUtils.GetString(data, "_name", string.Empty);
            type = JsonValuesUtils.GetEnum<BattleValueType>(data, "type", BattleValueType.Offensive);
            damageType = JsonValuesUtils.GetEnum<DamageType>(data, "damageType");
            qualityInfo = JsonValuesUtils.GetDBItem<QualityInfo>(data, "qualityInfo");
            isDefault = JsonValuesUtils.GetBool(data, "isDefault");
            isNotInUse = JsonValuesUtils.GetBool(data, "isNotInUse");
            affectedStat = JsonValuesUtils.GetDBItem<CharacterStatInfo>(data, "affectedStat");
            // Every field is reassigned in Decode, so the field initializers only hold for objects
            // that are never decoded. Keys without an explicit default get whatever the
            // JsonValuesUtils getter returns for a missing key.
            multiplier = (float)JsonValuesUtils.GetDouble(data, "multiplier");
            statusInfo = JsonValuesUtils.GetDBItem<StatusInfo>(data, "statusInfo");
            minMasteryPoints = JsonValuesUtils.GetInt32(data, "minMasteryPoints");
        }
    }
}
