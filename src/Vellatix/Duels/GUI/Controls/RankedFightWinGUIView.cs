/*
 * Result screen after a ranked fight. It reads the win flag and rating change from the battle
 * currently held by the BattleController, and hands control back to the App when the player
 * confirms.
 */
using UnityEngine;
using System;

namespace Vellatix.Duels
{
    public class RankedFightWinGUIView : GUIView
    {
        public RankedBattle battle { get { return Singleton<BattleController>.instance.battle as RankedBattle; } }

        public bool isWin { get { return battle.isWin; } }

        public int mmrDelta { get { return battle.mmrDelta; } }
        public int mmrTotal { get { return battle.mmrTotal; } }

        /// <summary>
        /// Positive deltas get an explicit plus sign, so 5 becomes "+5"; zero and negatives use
        /// ToString, giving "0" and "-3".
        /// </summary>
        public string mmrDeltaFormated { get { return mmrDelta > 0 ? String.Format("+{0}", mmrDelta) : mmrDelta.ToString(); } }

        public Character winnerCharacter
        {
            get
            {
                // On a win the first player's character is shown, otherwise the second's; null
                // when the current battle is absent or is not a RankedBattle.
                return battle == null ? null : (isWin ? battle.player1Character : battle.player2Character);
            }
        }


        public void CompleteBattle()
        {
            Singleton<App>.instance.CompleteRankedBattle();
        }

    }
}
