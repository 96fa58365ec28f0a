/*
 * Database singleton that turns its serialized BattleActionInfo entries into BattleAction objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class ActionReplacements : DBSingleton<ActionReplacements>
    {
        [SerializeField]
        BattleActionInfo[] _actions;

        public static ActionReplacements instance { get { return GetInstance<ActionReplacements>(); } }

        public BattleAction[] GetActions()
        {
            // Each action is decoded from a built dictionary: player side, no statuses, and
            // successful damage sourced by the action's name with its damage type as an integer.
            return _actions.Select(a => new Dictionary<string, object> {
                { "info", a.name },
                { "isPlayer", true },
                { "statuses", new object[0] },
                { "damage", new Dictionary<string, object> { { "source", a.name }, { "type", (int) a.damageType }, { "result", (int) DamageResult.Success } } }
            }.CreateDecoding<BattleAction>()).ToArray();
        }
    }
}
