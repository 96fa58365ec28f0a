/*
 * Database item for one fight animation. It holds the kind of hit it causes and its action type,
 * and loads its AnimationClip assets through DBUtils under the keys Animation and Legacy.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationFightActionInfo : DBItem
    {
        /// <summary>
        /// None is 0, so an unset field means no hit.
        /// </summary>
        public enum Hit
        {
            None = 0,
            Punch,
            Front,
            Back,
        }

        public Hit hit;

        [SerializeField]
        private AnimationActionTypeInfo _type;

        public AnimationActionTypeInfo type { get { return _type; } }

        public AnimationClip LoadAnimation()
        {
            return DBUtils.Load<AnimationClip>(this, "Animation");
        }

        public AnimationClip LoadLegacy()
        {
            // When the Legacy clip is missing, an error is logged with this item as context. The
            // returned value comes from a second load, so it is null in the same case.
            var result = DBUtils.Load<AnimationClip>(this, "Legacy");
            if(result == null){
                Debug.LogError( string.Format("{0}@Legacy not found", name), this);
            }
            return DBUtils.Load<AnimationClip>(this, "Legacy");
        }
    }
}
