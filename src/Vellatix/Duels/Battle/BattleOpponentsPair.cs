/*
 * Pairs the two characters of a duel. FromBattle copies both characters and the battle itself.
 * FromOpponent puts the profile's own character in the player 1 slot.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class BattleOpponentsPair {
        public Character player1Character { get; private set; }
        public Character player2Character { get; private set; }
        public BaseBattle battle { get; private set; }

        public static BattleOpponentsPair FromBattle(BaseBattle battle) {
            var result = new BattleOpponentsPair();
            result.player1Character = battle.player1Character;
            result.player2Character = battle.player2Character;
            result.battle = battle;
            return result;
        }

        /// <summary>
        /// The battle property stays null for pairs built this way.
        /// </summary>
        public static BattleOpponentsPair FromOpponent(Character opponent) {
            var result = new BattleOpponentsPair();
            result.player1Character = App.instance.profile.character;
            result.player2Character = opponent;
            return result;
        }
    }
}
