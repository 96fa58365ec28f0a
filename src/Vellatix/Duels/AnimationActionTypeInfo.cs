using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationActionTypeInfo : DBItem
    {
        /// <summary>
        /// Serialized backing field, exposed read-only through maxAnimationsCount.
        /// </summary>
        [SerializeField]
        private int _maxAnimationsCount;
        
        /// <summary>
        /// How many variants of one animation used in single game fight
        /// </summary>
        public int maxAnimationsCount { get { return _maxAnimationsCount; } }
    }
}
