/*
 * Singleton DB asset holding a mastery points array and a maximum level count, reached through
 * instance via GetInstance.
 */
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
    public class MasteryPointsConstantsInfo : DBSingleton<MasteryPointsConstantsInfo>
    {
        public static MasteryPointsConstantsInfo instance { get { return GetInstance<MasteryPointsConstantsInfo>(); } }

        [Header("Server")]
        [DBItemMetaField]
        public int[] masteryPoints;

        [DBItemMetaField]
        public int maxMasteryLevels;
    }
}
