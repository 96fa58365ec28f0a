/*
 * Asset describing a crate type, which can be created from the asset menu. The DBItemMetaField
 * fields carry its key, roll chance, shop flags, amount, price and rarity rolls, and currency
 * holds the value that a reward's price is compared against.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Crate", fileName = "CrateInfo.asset")]
    public class CrateInfo : DBItem
    {
        public CurrencyInfo currency;

        [DBItemMetaField]
        public string assetKey;

        [DBItemMetaField]
        public int chance;

        [DBItemMetaField]
        public bool isSpecial;

        [DBItemMetaField]
        public bool isForShop;
        [DBItemMetaField]
        public int amount;

        [DBItemMetaField]
        public int price;

        [DBItemMetaField]
        public RarityRollInfo[] raritiesToRoll;

        [Header("Temp")]
        public string title_temp;
    }
}
