/*
 * Base asset for affix definitions, created from the asset menu; it adds nothing to DBItem.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Affix", fileName = "NewAffix.asset")]
    public class AffixInfo : DBItem
    {
        
    }
}
