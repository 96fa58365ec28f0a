/*
 * Database definition of a character part. Fields tagged DBItemMetaField give its part type,
 * rarity, flags and roll tables for quality, stats, resistances, immunes and battle result
 * modifiers. Client fields hold a title and fight animations, and LoadRender and LoadFXRender load
 * the assets stored with this item under fixed names.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Vellatix.Duels
{
    [DBItemSkin(typeof(CharacterPartRender))]
    public class CharacterPartInfo: DBItem
    {
		[Header("Server")]
        [NotNullField]
        [DBItemMetaField]
        public CharacterPartTypeInfo type;

        [DBItemMetaField]
        public bool isInUse;

        [DBItemMetaField]
        public RarityInfo rarityInfo;

        [DBItemMetaField]
        public QualityRollInfo[] qualityToRoll;

        [DBItemMetaField]
        public bool isDefault;

		[Header("Stats")]
		[DBItemMetaField]
		public IntGapRollInfo[] statsToRoll;

		
		[Header("Affixes")]
		[Header("Resistances")]
        [DBItemMetaField]
        public IntGapRollInfo[] resistancesToRoll;

        
        [Header("Immunes")]
        [DBItemMetaField]
        public RollInfo[] immunesToRoll;
        
        [Header("Battle Result Modificators")]
        [DBItemMetaField]
        public FloatGapRollInfo[] brmsToRoll;

		[Header("Client")]
		public string tempTitle;

		public AnimationFightActionInfo[] animations;

		public CharacterPartRender LoadRender()
        {
            return DBUtils.Load<CharacterPartRender>(this, "Render");
        }

        public WeaponFXv3 LoadFXRender()
        {
            return DBUtils.Load<WeaponFXv3>(this, "FXRender");
        }
    }
}
