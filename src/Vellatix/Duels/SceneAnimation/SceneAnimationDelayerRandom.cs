/*
 * Delays for a random number of seconds between the inspector's minimum and maximum, both
 * inclusive for float Random.Range.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationDelayerRandom : SceneAnimationDelayer {
        [SerializeField]
        private float _minSeconds, _maxSeconds;

        public override IEnumerator C_Play () {

            yield return new WaitForSeconds (Random.Range (_minSeconds, _maxSeconds));           
        }
    }
}
