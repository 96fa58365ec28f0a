/*
 * Replays the animations of the first FakeBattleActionInfo in the database through a
 * FakeBattleController, turning each one into a synthetic BattleAction decoded from a JSON-style
 * dictionary. RunActions gives every action to the player, while RunActionsByTurns alternates
 * sides; actions run one after another because each waits for the previous coroutine.
 */
using Vellatix.Json;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class FakeBattleActions2GUIView : GUIView
    {
        private FakeBattleActionInfo _fakeBattleActionInfo;
        public FakeBattleActionInfo fakeBattleActionInfo
        {
            get
            {
                // Kept after the first successful lookup; while the database has no entries it
                // stays null and is looked up again on each read.
                if (_fakeBattleActionInfo == null)
                {
                    _fakeBattleActionInfo = DB.GetItems<FakeBattleActionInfo>().FirstOrDefault();
                }
                return _fakeBattleActionInfo;
            }
        }

        public override bool sourceEnabled
        {
            get
            {
                // Uses Unity object truthiness, so bindings stay disabled until a battle
                // controller with a player-one controller exists.
                return base.sourceEnabled && Singleton<BattleController>.instance && Singleton<BattleController>.instance.player1Controller;
            }
        }

        public BattleAnimationInfo[] animations
        {
            get
            {
                return fakeBattleActionInfo.fakeBattleAnimations;
            }
        }

        public void RunActions()
        {
            StartCoroutine(C_ExecuteActions(false));
        }

        public void RunActionsByTurns()
        {
            StartCoroutine(C_ExecuteActions(true));
        }

        public BattleAction MakeActionFromAnimation(BattleAnimationInfo animation, bool isPlayer)
        {
            // Changes the shared info's animation before the action is built, so the decoded
            // action refers to the info carrying this animation.
            fakeBattleActionInfo.ChangeAnimation(animation);

            // Defensive fake actions target the player, all others the nemesis.
            var damage = new Dictionary<string, object>
            {
                {"result", (int) DamageResult.Success},
                {"source", fakeBattleActionInfo.name},
                {"type", fakeBattleActionInfo.damageType},
                {"target", fakeBattleActionInfo.type == BattleValueType.Defensive ? DamageTarget.Player : DamageTarget.Nemesis},
                {"value", -1}
            };

            var actionJson = new Dictionary<string, object>
            {
                {"info", fakeBattleActionInfo.name},
                {"value", 1},
                {"damage", damage},
                {"isPlayer", isPlayer},
                {"statuses", new object[0]},
                {"result", 1}
            };

            return JsonCodingUtils.CreateDecoding<BattleAction>(actionJson);
        }

        private IEnumerator C_ExecuteActions(bool byTurns)
        {
            var battleController = Singleton<BattleController>.instance as FakeBattleController;
            // Stops silently when the current controller is not a FakeBattleController.
            if (battleController == null)
            {
                yield break;
            }

            bool isPlayer = false;

            foreach (var animation in animations)
            {
                // Without turns this is always true; with turns it flips from false, so three
                // animations give true, false, true.
                isPlayer = !byTurns || !isPlayer;
                yield return StartCoroutine(battleController.C_ExecuteAction(MakeActionFromAnimation(animation, isPlayer)));
            }
        }
    }
}
