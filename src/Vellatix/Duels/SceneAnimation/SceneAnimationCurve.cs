/*
 * Each frame, samples an animation curve at the normalised elapsed time over a set length in
 * seconds and feeds the value to Progress, which subclasses override.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationCurve : SceneAnimationAbstract {
        [SerializeField]
        private AnimationCurve _curve;

        [SerializeField]
        private float _lenght;

        float _startTime;

        public override IEnumerator C_Play () {

            _startTime = Time.time;

            // Time is normalised to 0..1: with a length of 2 and 0.5 s elapsed, the curve is read
            // at 0.25. The loop exits before reaching 1, and a length of zero or less skips it.
            while (Time.time - _startTime < _lenght) {

                Progress(_curve.Evaluate((Time.time - _startTime) / _lenght));

                yield return 0;
            }

            yield return 0;
            
        }

        protected virtual void Progress(float value) {}

    }
}
