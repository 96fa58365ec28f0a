/*
 * DB asset that describes a mastery's damage type, currency, default and maximum points, damage
 * multiplier per point, default flag and display color.
 */
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Mastery", fileName = "MasteryInfo.asset")]
    public class MasteryInfo : DBItem
    {
        [Header("Server")]
        [DBItemMetaField]
        public DamageTypeInfo damageTypeInfo;

        [Header("Local")]
        public CurrencyInfo currency;

        /// <summary>
        /// These initializers apply to newly created assets, and serialized values override them.
        /// </summary>
        [DBItemMetaField]
        public int defaultPoints = 1;

        [DBItemMetaField]
        public int maxPoints = 20;

        [DBItemMetaField]
        public int multiplierPerPoint = 5;

        [DBItemMetaField]
        public bool isDefault = true;

        [Header("GUI")]
        public Color color = Color.white;
    }
}
