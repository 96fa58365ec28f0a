/*
 * Affix definition that holds one damage type, which defaults to Physical.
 */
namespace Vellatix.Duels
{
    public class ImmuneAffixInfo : AffixInfo
    {
        [DBItemMetaField] public DamageType damageType = DamageType.Physical;
    }   
}
