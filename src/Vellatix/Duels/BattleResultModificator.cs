/*
 * A battle result modifier decoded from JSON. Its value is stored scaled by 100, so 0.15 becomes
 * 15 and a missing value becomes 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vellatix;
using Vellatix.Duels;
using Vellatix.Json;

namespace Vellatix.Duels
{
public class BattleResultModificator : JsonInfoContainer<BattleResultModificatorInfo>
{
    public float value { get; protected set;}

    public override void Decode(IDictionary<string, object> data)
    {
        base.Decode(data);
        value = 100f * JsonValuesUtils.GetSingle(data, "value", 0f);
    }
}
}
