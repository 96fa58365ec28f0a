/*
 * Serializable roll entries, each pairing a database item, rarity or quality with an integer
 * chance, with every field marked DBItemMetaField. RollInfo is also the base for the range entries
 * that add from and to values.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Базовая информация о позиции ролла (Стандартный формат, например монетка 32 - 35)
    /// </summary>
    [Serializable]
    public class RollInfo
    {
        [DBItemMetaField]
        public DBItem info;

        /// <summary>
        /// Minimum quality stored with the rolled item.
        /// </summary>
        [DBItemMetaField]
        public QualityInfo minQ;

        [DBItemMetaField]
        public int chance;
    }

    [Serializable]
    public class RarityRollInfo
    {
        [DBItemMetaField]
        public RarityInfo info;

        [DBItemMetaField]
        public int chance;
    }

    [Serializable]
    public class QualityRollInfo
    {
        [DBItemMetaField]
        public QualityInfo info;

        [DBItemMetaField]
        public int chance;

        /// <summary>
        /// Lower and upper division limits stored with the quality entry; nothing here compares
        /// them.
        /// </summary>
        [DBItemMetaField]
        public DivisionInfo minDivision;

        [DBItemMetaField]
        public DivisionInfo maxDivision;
    }
}
