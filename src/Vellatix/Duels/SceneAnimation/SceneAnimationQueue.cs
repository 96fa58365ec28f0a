/*
 * Runs the listed animations one after another, nesting each C_Play so the next one starts when
 * the previous finishes.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationQueue : SceneAnimationAbstract {
        [SerializeField]
        private SceneAnimationAbstract[] _animations;

        public override IEnumerator C_Play () {
            
            foreach (SceneAnimationAbstract animation in _animations) {
                if (animation != null) {
                    yield return StartCoroutine(animation.C_Play());
                }
                else {
                    // A missing entry still takes one frame.
                    yield return 0;
                }
            }
        }

    }
}
