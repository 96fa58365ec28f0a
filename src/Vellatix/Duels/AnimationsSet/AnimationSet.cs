/*
 * Component with an empty Start and a private InitAnimations that only reads GameDefaults' default
 * animation set into a local.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationSet : MonoBehaviour
    {
        private void Start()
        {
        }

        private void InitAnimations(System.Collections.Generic.IEnumerable<CharacterPart> parts)
        {
            var overrideSet = GameDefaults.instance.defaultAnimationSet;
        }
    }
}
