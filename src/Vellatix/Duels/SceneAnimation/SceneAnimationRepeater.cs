/*
 * Restarts the wrapped animation every time it finishes, with no end of its own, until it is
 * stopped or the object is disabled.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationRepeater : SceneAnimationAbstract {

        [SerializeField]
        private SceneAnimationAbstract _animation;

        public override IEnumerator C_Play()
        {
            while(true) {
                yield return StartCoroutine(_animation.C_Play());
            }
        }
    }
}
