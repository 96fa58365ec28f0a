/*
 * Feeds one player-versus-opponent battle modifier row to a GUI view. Each property reads values,
 * progress and the modifier info from the wrapper item that GetItem returns on every access.
 * Colours come from comparing the two values: the higher side gets the winner colour and the lower
 * side the loser colour. Equal values give both sides the draw colour.
 */
using Vellatix;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleModificatorGUIPairItemView : GUIItemView
    {
        [SerializeField] private Color _winnerColor;
        [SerializeField] private Color _loserColor;
        [SerializeField] private Color _drawColor;
        
        private VersusGUIView.BattleModifierVersusWrapper wrapper
        {
            get { return GetItem<VersusGUIView.BattleModifierVersusWrapper>(); }
        }

        public float playerValue
        {
            get { return wrapper.playerValue; }
        }

        public float playerValuePercent
        {
            get { return wrapper.progressPlayer; }
        }

        public float opponentValue
        {
            get { return wrapper.opponentValue; }
        }

        public float opponentValuePercent
        {
            get { return wrapper.progressOpponent; }
        }

        public BattleResultModificatorInfo info
        {
            get { return wrapper.statInfo; }
        }

        public virtual Color playerGraphicsColor
        {
            // Example: with player 5 and opponent 3 the player gets the winner colour. With 4
            // against 4 the player gets the draw colour.
            get { return playerValue > opponentValue ? _winnerColor : 
                playerValue < opponentValue ? _loserColor : _drawColor; }
        }

        public virtual Color opponentGraphicsColor
        {
            // This mirrors playerGraphicsColor: with player 5 and opponent 3 the opponent gets the
            // loser colour.
            get { return playerValue > opponentValue ? _loserColor : 
                playerValue < opponentValue ? _winnerColor : _drawColor; }
        }
        
        public string modifierTitle
        {
            get { return info.GetTitle(); }
        }
    }
}
