/*
 * Checks once per frame whether the target animation and every animation component beneath it
 * report inited, then calls Play on the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix;

namespace Vellatix.Duels {
    public class SceneAnimationStarter : MonoBehaviour {
        [SerializeField]
        private SceneAnimationAbstract _animation;

        IEnumerator Start () {

            while (!IsAllInited()) {
                yield return 0;
            }

            _animation.Play();
        }

        bool IsAllInited () {

            List<SceneAnimationAbstract> inits = new List<SceneAnimationAbstract>();
            inits.Add(_animation);
            // GetComponentsInChildren also returns components on the target's own object, so the
            // target may be listed twice, which does not change the result.
            inits.AddRange(_animation.GetComponentsInChildren<SceneAnimationAbstract>());
            return inits.All(a => a.inited);
        }
    }
}
