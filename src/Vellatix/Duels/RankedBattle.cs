/*
 * A ranked battle that reads mmrTotal and mmrDelta as integers after the base has applied the
 * JSON, each with 0 as the fallback.
 */
using System;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Json;
using SimpleJSON;

namespace Vellatix.Duels
{
public class RankedBattle : BaseBattle
{
    public int mmrTotal { get; private set; }
    public int mmrDelta { get; private set; }

    public RankedBattle(IDictionary<string, System.Object> data) : base(data)
    {
    }

    public override void ApplyChanges(IDictionary<string, object> json)
    {
        base.ApplyChanges(json);
        mmrTotal = JsonValuesUtils.GetInt32(json, "mmrTotal", 0);
        mmrDelta = JsonValuesUtils.GetInt32(json, "mmrDelta", 0);
    }
}
}
