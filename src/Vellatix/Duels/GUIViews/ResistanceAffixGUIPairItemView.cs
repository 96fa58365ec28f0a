/*
 * Feeds one player-versus-opponent resistance row to a GUI view. Each property reads values,
 * progress and the ResistanceAffixInfo from the wrapper that GetItem returns on every access.
 * Colours come from comparing the two values: the higher side wins and the lower side loses. Equal
 * values show the draw colour on both sides.
 */
using Vellatix;
using Vellatix.Duels;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ResistanceAffixGUIPairItemView : GUIItemView
    {
        [SerializeField] private Color _winnerColor;
        [SerializeField] private Color _loserColor;
        [SerializeField] private Color _drawColor;
        
        private VersusGUIView.ResistStatVersusWrapper wrapper
        {
            get { return GetItem<VersusGUIView.ResistStatVersusWrapper>(); }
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

        public ResistanceAffixInfo info
        {
            get { return wrapper.statInfo; }
        }

        public DamageTypeInfo damageType
        {
            // The damage type comes directly from the stat info, with no database lookup or
            // fallback.
            get { return wrapper.statInfo.damageTypeInfo; }
        }

        public virtual Color playerGraphicsColor
        {
            get { return playerValue > opponentValue ? _winnerColor : 
                playerValue < opponentValue ? _loserColor : _drawColor; }
        }

        public virtual Color opponentGraphicsColor
        {
            // This mirrors playerGraphicsColor: with player 2 and opponent 6 this side gets the
            // winner colour.
            get { return playerValue > opponentValue ? _loserColor : 
                playerValue < opponentValue ? _winnerColor : _drawColor; }
        }
    }
}
