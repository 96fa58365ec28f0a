/*
 * A battle whose server data can carry a crate reward. ApplyChanges lets the base apply the JSON
 * first, then decodes the "reward" entry into crateReward, with null as the fallback.
 */
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;
using UnityEngine;
using SimpleJSON;

namespace Vellatix.Duels
{
public class LootBattle : BaseBattle
{
    public List<Reward> rewards;
    public CrateReward crateReward { get; private set; }
    public LootBattle(IDictionary<string, System.Object> data) : base(data)
    {
    }

    public override void ApplyChanges(IDictionary<string, object> json)
    {
        base.ApplyChanges(json);
        crateReward = JsonCodingUtils.GetDecoding<CrateReward>(json, "reward", null);
    }
}
}
