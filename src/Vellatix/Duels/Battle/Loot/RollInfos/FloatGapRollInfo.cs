/*
 * Roll entry adding a float from and to pair to the base roll fields.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [System.Serializable]
    public class FloatGapRollInfo : RollInfo
    {
        [DBItemMetaField]
        public float from;

        [DBItemMetaField]
        public float to;
    }
}
