/*
 * Scales its transform between a start and an end local scale. Each is chosen at random, per axis,
 * within inspector bounds when the effect initializes. Progress updates from the GUIEffect base
 * interpolate between the two scales.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Effect scaling randomizer.
    /// </summary>
    public class GUIEffectScalingRandomizer : GUIEffect
    {
        /// <summary>
        /// These defaults apply only until Initialize replaces them with random values.
        /// </summary>
        private Vector3 _startLocalScale = Vector3.zero;
        private Vector3 _endLocalScale = Vector3.one;

        private Transform _transform;

        /// <summary>
        /// Every bound defaults to one, so an unconfigured instance scales from one to one and does
        /// not visibly change.
        /// </summary>
        [SerializeField]
        private Vector3 _minStartValues = Vector3.one;

        [SerializeField]
        private Vector3 _maxStartValues = Vector3.one;

        [SerializeField]
        private Vector3 _minEndValues = Vector3.one;

        [SerializeField]
        private Vector3 _maxEndValues = Vector3.one;

        protected override bool Initialize()
        {
            _transform = transform;
            _startLocalScale = new Vector3(
                Random.Range(_minStartValues.x, _maxStartValues.x),
                Random.Range(_minStartValues.y, _maxStartValues.y),
                Random.Range(_minStartValues.z, _maxStartValues.z)
                );
            _endLocalScale = new Vector3(
                Random.Range(_minEndValues.x, _maxEndValues.x),
                Random.Range(_minEndValues.y, _maxEndValues.y),
                Random.Range(_minEndValues.z, _maxEndValues.z)
                );

            return true;
        }

        protected override void SetProgress(float percent)
        {
            _transform.localScale = MathUtils.FreeLerp(_startLocalScale, _endLocalScale, percent);
        }
    }
}
