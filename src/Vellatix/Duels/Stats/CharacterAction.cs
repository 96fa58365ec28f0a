/*
 * Wraps a BattleActionInfo and forwards its damage type, affected stat and multiplier, reading
 * each from the info on every access.
 */
namespace Vellatix.Duels
{
    public class CharacterAction
    {
        public CharacterAction(BattleActionInfo info)
        {
            this.info = info;
        }

        public BattleActionInfo info { get; private set; }
        public DamageType damageType { get { return info.damageType; } }
        public CharacterStatInfo affectedStat { get { return info.affectedStat; } }
        public float multiplier { get { return info.multiplier; } }
    }
}
