/*
 * Database item holding a minimum rarity and a specific character part for part rewards.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterPartRewardInfo : DBItem
    {
        [DBItemMetaField]
        public RarityInfo minRarity;

        [DBItemMetaField]
        public CharacterPartInfo exactThatPart;
    }
}
