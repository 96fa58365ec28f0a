/*
 * Integer counterpart of the float roll entry, storing from and to.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [System.Serializable]
    public class IntGapRollInfo : RollInfo
    {
        [DBItemMetaField]
        public int from;

        [DBItemMetaField]
        public int to;
    }
}
