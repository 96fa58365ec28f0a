/*
 * Database asset describing one battle action: its value type, damage type, quality, affected stat
 * with multiplier, status, animation and the mastery points it needs. UpdateData lets balance data
 * decoded from JSON overwrite the tunable fields at runtime, after the asset has loaded.
 */
using Vellatix.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Battle action", fileName = "NewBattleAction.asset")]
    [DBPrefab(typeof(BattleAction))]
    public class BattleActionInfo : DBItem
    {
        [DBItemMetaField]
        public BattleValueType type;

        [DBItemMetaField]
        public DamageType damageType = DamageType.Physical;

        [DBItemMetaField]
        public QualityInfo qualityInfo;

        [DBItemMetaField]
        public bool isDefault;

        [DBItemMetaField]
        public bool isNotInUse;

        [Header("Stats")]
        [DBItemMetaField]
        [NotNullField]
        public CharacterStatInfo affectedStat;

        [DBItemMetaField]
        public float multiplier = 1f;

        [Header("Status")]
        [DBItemMetaField]
        public StatusInfo statusInfo;

        [Header("Animation")]
        [SerializeField]
        private BattleAnimationInfo _animation;

        [Header("Temp")]
        public string title_temp;
        
        [Header("Mastery")]
        [DBItemMetaField]
        public int minMasteryPoints = 1;

        /// <summary>
        /// Virtual; the base version reads and writes the serialized _animation field.
        /// </summary>
        public virtual BattleAnimationInfo animation
        {
            get { return _animation; }
            set { _animation = value; }
        }


        /// <summary>
        /// Copies every tunable field from the decoded data. Animation and title_temp are left as
        /// they are, and the asset's own name is not touched, so lookups by name keep working.
        /// </summary>
        public void UpdateData(BattleActionInfoData data)
        {
            type = data.type;
            damageType = data.damageType;
            qualityInfo = data.qualityInfo;
            isDefault = data.isDefault;
            isNotInUse = data.isNotInUse;
            affectedStat = data.affectedStat;
            multiplier = data.multiplier;
            statusInfo = data.statusInfo;
            minMasteryPoints = data.minMasteryPoints;
        }
    }
}
