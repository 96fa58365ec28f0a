/*
 * Applies balance data from JSON to existing battle action assets: each entry under "actions" is
 * decoded into a BattleActionInfoData, the database BattleActionInfo with the same name is looked
 * up, and that asset's tunable fields are overwritten in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vellatix;
using Vellatix.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Action = System.Action;

namespace Vellatix.Duels
{
    public class BalanceController : Singleton<BalanceController>
    {
        protected override BalanceController GetThis()
        {
            return this;
        }

        public void Init(IDictionary<string, object> json)
        {
            // A null payload leaves every asset unchanged.
            if (json == null) return;

            var actions = JsonCodingUtils.GetDecodings<BattleActionInfoData>(json, "actions");

            foreach (var actionData in actions)
            {
                var actionInfo = DB.GetItem<BattleActionInfo>(actionData.name);
                actionInfo.UpdateData(actionData);
            }
        }
    }
}
