/*
 * Affix definition that refers to a damage type asset; ResistanceAffix decodes against this type.
 */
namespace Vellatix.Duels
{
    public class ResistanceAffixInfo : AffixInfo
    {
        [DBItemMetaField] public DamageTypeInfo damageTypeInfo;
    }   
}
