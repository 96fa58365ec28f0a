/*
 * Database singleton that names which AnimationActionTypeInfo asset stands for each standard
 * animation role: the idles, block phases, evades, moves, strike, defense, die and damaged. It
 * also holds a table of fallback animations per type. AnimationsSetInfo matches its entries
 * against these references, so a set entry matches a role only if it points at the same asset
 * assigned here. GetDefault returns the animation of the first table row with the requested type,
 * or null.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Vellatix.Duels
{
    public class AnimationsDefaults : DBSingleton<AnimationsDefaults>
    {
        /// <summary>
        /// One row of the fallback table: a type and the animation used for it by default.
        /// </summary>
        [Serializable]
        public class DefaultByType
        {
            public AnimationActionTypeInfo type;
            public AnimationFightActionInfo animation;
        }

        [SerializeField]
        private AnimationActionTypeInfo _idleMenu;
        [SerializeField]
        private AnimationActionTypeInfo _idleFight;
        [SerializeField]
        private AnimationActionTypeInfo _blockStart;
        [SerializeField]
        private AnimationActionTypeInfo _blockIdle;
        [SerializeField]
        private AnimationActionTypeInfo _blockDamaged;
        [SerializeField]
        private AnimationActionTypeInfo _blockStop;
        [SerializeField]
        private AnimationActionTypeInfo _evadeLeft;
        [SerializeField]
        private AnimationActionTypeInfo _evadeRight;
        [SerializeField]
        private AnimationActionTypeInfo _evadeBack;
        [SerializeField]
        private AnimationActionTypeInfo _moveForward;
        [SerializeField]
        private AnimationActionTypeInfo _moveBackward;
        [SerializeField]
        private AnimationActionTypeInfo _strike;
        [SerializeField]
        private AnimationActionTypeInfo _defense;
        [SerializeField]
        private AnimationActionTypeInfo _die;
        [SerializeField]
        private AnimationActionTypeInfo _damaged;

        [SerializeField]
        private DefaultByType[] _defaultAnimations;

        /// <summary>
        /// Fetched through GetInstance on every access, not cached in a field here.
        /// </summary>
        public static AnimationsDefaults instance { get { return GetInstance<AnimationsDefaults>(); } }
        public AnimationActionTypeInfo idleMenu { get { return _idleMenu;} }
        public AnimationActionTypeInfo idleFight { get { return _idleFight;} }
        public AnimationActionTypeInfo blockStart { get { return _blockStart;} }
        public AnimationActionTypeInfo blockIdle { get { return _blockIdle;} }
        public AnimationActionTypeInfo blockDamaged { get { return _blockDamaged;} }
        public AnimationActionTypeInfo blockStop { get { return _blockStop;} }
        public AnimationActionTypeInfo evadeLeft { get { return _evadeLeft;} }
        public AnimationActionTypeInfo evadeRight { get { return _evadeRight;} }
        public AnimationActionTypeInfo evadeBack { get { return _evadeBack;} }
        public AnimationActionTypeInfo moveForward { get { return _moveForward;} }
        public AnimationActionTypeInfo moveBackward { get { return _moveBackward;} }
        public AnimationActionTypeInfo strike { get { return _strike;} }
        public AnimationActionTypeInfo defense { get { return _defense;} }
        public AnimationActionTypeInfo die { get { return _die;} }
        public AnimationActionTypeInfo damaged { get { return _damaged;} }

        /// <summary>
        /// Returns the serialized array itself, so changes made by callers to its elements change
        /// this asset's data.
        /// </summary>
        public DefaultByType[] defaultAnimations { get { return _defaultAnimations; } }

        public AnimationFightActionInfo GetDefault(AnimationActionTypeInfo type)
        {
            // Linear search in which the first matching row wins when types repeat. Rows without a
            // matching type give null.
            var result = Enumerable.Where(_defaultAnimations, a=> a.type == type).FirstOrDefault();
            return result == null ? null : result.animation;
        }
    }
}
