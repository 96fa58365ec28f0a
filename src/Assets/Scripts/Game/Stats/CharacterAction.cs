using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
    public class CharacterAction : JsonInfoContainer<BattleActionInfo>
    {
        public DamageType damageType { get { return info.damageType; } }
        public CharacterStatInfo affectedStat { get { return info.affectedStat; } }
        public float multiplier { get; private set; }

        public override void Decode(IDictionary<string, object> data)
        {
            base.Decode(data);
            multiplier = data.GetSingle("multiplier", info.multiplier);
        }
    }
}
