/*
 * Curve animation that drives a Light's intensity, using the Light on the same object when none is
 * assigned.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationLightIntensivity : SceneAnimationCurve {
        [SerializeField]
        private Light _light;

        [SerializeField]
        private float _minIntensity, _intensityMultiplier;

        protected override IEnumerator Start () {

            if (_light == null) {
                _light = GetComponent<Light>();
            }

            yield return StartCoroutine(base.Start());
        }

        protected override void Progress (float value) {
            // Linear map of the curve value: a minimum of 0.5, a multiplier of 2 and a value of
            // 0.25 give an intensity of 1.
            _light.intensity = _minIntensity + (value * _intensityMultiplier);
        }
    }
}
