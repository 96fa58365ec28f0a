/*
 * Builds a fixed list of eight battle actions for a fake battle screen. Replacement actions come
 * first, then one synthesized action for each action the profile character has in use, each
 * assembled as a dictionary and decoded into a BattleAction. On the first build it also refreshes
 * both fighters' particles with the actions' infos. The source is enabled only once a battle
 * controller with a player-one controller exists, and CleanStatuses strips statuses and their
 * particles from both fighters.
 */
using Vellatix.Binding;
using Vellatix.Json;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Duels
{
    public class FakeBattleActionsGUIView : GUIView
    {
        /// <summary>
        /// Set on the first playerActions read so particles are refreshed once per view instance.
        /// </summary>
        private bool _playerCharacterUpdated;

        public override bool sourceEnabled
        {
            get
            {
                return base.sourceEnabled && Singleton<BattleController>.instance != null
                    && Singleton<BattleController>.instance.player1Controller != null;
            }
        }

        public BattleAction[] playerActions
        {
            get
            {
                List<BattleAction> allActions = new List<BattleAction>();
                allActions.AddRange(ActionReplacements.instance.GetActions());
                var actionsInfo = Singleton<App>.instance.profile.character.actionsInUse
                    .Select(a => a.info);
                // Requires the active battle controller to be a FakeBattleController; the as-cast
                // yields null otherwise and reading usePlayerOne throws.
                var isPlayer = (Singleton<BattleController>.instance as FakeBattleController).usePlayerOne;
                actionsInfo.ForEach<BattleActionInfo>(a =>
                {
                    // For player one, a defensive action targets Nemesis and any other targets
                    // Player; for player two the mapping is swapped.
                    var damageInfo = new Dictionary<string, object>
                    {
                        { "result", (int) DamageResult.Success },
                        { "source", a.name },
                        { "type", a.damageType },
                        { "target", isPlayer
                            ? (a.type == BattleValueType.Defensive ? DamageTarget.Nemesis : DamageTarget.Player)
                            : (a.type == BattleValueType.Defensive ? DamageTarget.Player : DamageTarget.Nemesis) },
                        { "value", -1 },
                    };
                    var battleAction = new Dictionary<string, object>
                    {
                        { "info", a.name },
                        { "value", 1 },
                        { "damage", damageInfo },
                        { "isPlayer", isPlayer },
                    };
                    if (a.statusInfo == null)
                        battleAction.Add("statuses", new object[0]);
                    else
                    {
                        var statusDictionary = new Dictionary<string, object>();
                        statusDictionary.AddOrSet("info", a.statusInfo.name);
                        statusDictionary.AddOrSet("remain", 1);
                        // A status targets Player unless its mechanic is defensive.
                        statusDictionary.AddOrSet("target", a.statusInfo.mechanic.type != BattleValueType.Defensive ? DamageTarget.Player : DamageTarget.Nemesis);
                        statusDictionary.AddOrSet("damage", damageInfo);
                        // For player one the status belongs to the player unless the mechanic is
                        // offensive; for player two, only when it is offensive.
                        var statusIsPlayerAction = isPlayer ? a.statusInfo.mechanic.type != BattleValueType.Offensive : a.statusInfo.mechanic.type == BattleValueType.Offensive;
                        statusDictionary.AddOrSet("isPlayer", statusIsPlayerAction);
                        statusDictionary.AddOrSet("isNew", true);
                        battleAction.Add("statuses", new object[] { statusDictionary });
                    }
                    battleAction.Add("result", 1);
                    // Wrapped under the "action" key because GetDecoding reads the value to decode
                    // by key.
                    var actionDictionary = new Dictionary<string, object>();
                    actionDictionary.AddOrSet("action", battleAction);
                    var battleActionObject = actionDictionary.GetDecoding<BattleAction>("action", null);
                    allActions.Add(battleActionObject);
                });
                if (!_playerCharacterUpdated)
                {
                    _playerCharacterUpdated = true;
                    // Particle infos are keyed by action info and loaded with DBUtils from
                    // "Particles"; both fighters get the same sets.
                    Singleton<BattleController>.instance.player1Controller.
                        GetComponentInChildren<BattleCharacterParticles>().RefreshParticles(
                        allActions.ToUniqueDictionary(a => a.info, a => DBUtils.Load<AnimationParticlesInfo>(a.info, "Particles")));
                    Singleton<BattleController>.instance.player1Controller.
                        GetComponentInChildren<BattleCharacterParticles>().RefreshHitParticles(allActions.Select(a => a.info).ToArray());
                    Singleton<BattleController>.instance.player2Controller.
                       GetComponentInChildren<BattleCharacterParticles>().RefreshParticles(
                       allActions.ToUniqueDictionary(a => a.info, a => DBUtils.Load<AnimationParticlesInfo>(a.info, "Particles")));
                    Singleton<BattleController>.instance.player2Controller.
                        GetComponentInChildren<BattleCharacterParticles>().RefreshHitParticles(allActions.Select(a => a.info).ToArray());
                }
                // Pads with copies of the first action up to eight, then keeps the first eight.
                // For example, 3 actions become those 3 plus 5 copies of the first, and 10 are cut
                // to 8. An empty list throws at allActions[0].
                for (int i = allActions.Count; i < 8; i++)
                    allActions.Add(allActions[0]);
                return allActions.GetRange(0, 8).ToArray();
            }
        }

        public void CleanStatuses()
        {
            ClearStatuses(Singleton<BattleController>.instance.player1Controller);
            ClearStatuses(Singleton<BattleController>.instance.player2Controller);
        }

        private void ClearStatuses(BattleCharacterController playerController)
        {
            var playerParticles = playerController.GetComponentInChildren<BattleCharacterParticles>();
            // Particles are removed before the list is cleared because the status infos are read
            // from it.
            playerController.statuses.ForEach(s => playerParticles.RemoveStatus(s.info));
            playerController.statuses.Clear();
        }
    }
}
