/*
 * Animation step that only waits a single frame.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationDelayer : SceneAnimationAbstract {

        public override IEnumerator C_Play () {
            yield return 0;
        }
    }
}
