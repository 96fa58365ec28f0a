/*
 * Closes the loot-fight win screen. When the current loot battle has rewards, it passes them to
 * the profile's win-streak key check and shows the rewards screen, and the configured check
 * delegates run only after that screen finishes; otherwise the delegates run at once.
 */
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class LootFightWinGUIView : GUIView
    {
        public LootBattle lootBattle
        { get { return Singleton<BattleController>.instance == null ? null : Singleton<BattleController>.instance.battle as LootBattle; } }
        /// <summary>
        /// A win names player1Character and a loss names player2Character, and the result is null
        /// when no loot battle is running.
        /// </summary>
        public Character winnerCharacter
        { get { return lootBattle == null ? null : !lootBattle.isWin ? lootBattle.player2Character : lootBattle.player1Character; } }

        [SerializeField]
        [MessageDelegateSettings(null)]
        MessageDelegate[] _onCheckDelegate;


        public void CheckAndClose()
        {
            if (lootBattle != null && lootBattle.rewards != null && lootBattle.rewards.Count > 0)
            {
                App.instance.profile.CheckWinStreakKeysReward(lootBattle.rewards.ToArray());
                GUIGame.instance.ShowRewardsScreen(lootBattle.rewards, () =>
                {
                    _onCheckDelegate.TryInvoke();
                });
            }
            else
                _onCheckDelegate.TryInvoke();
        }
    }
}
