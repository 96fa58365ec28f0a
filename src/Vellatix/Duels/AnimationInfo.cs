/*
 * Loads the AnimationClip stored under this database item's "Animation" entry through
 * DBUtils.Load; the asset can be created from the editor's asset menu.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    [CreateAssetMenu(menuName = "Duels infos/Animation", fileName = "NewAnimation.asset")]
    public class AnimationInfo: DBItem
    {
        public AnimationClip LoadAnimation()
        {
            return DBUtils.Load<AnimationClip>(this, "Animation");
        }
    }
}
