/*
 * Moves its transform along a straight path. The start and end local positions are picked at
 * random, per axis, between inspector bounds when the effect initializes. Progress updates from
 * the GUIEffect base place the transform between the two points, and UpdatePositions can replace
 * both points afterwards.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// Effect moving randomizer.
    /// </summary>
    public class GUIEffectMovingRandomizer : GUIEffect
    {
        [SerializeField]
        private Vector3 _minStartValues = Vector3.one;

        [SerializeField]
        private Vector3 _maxStartValues = Vector3.one;

        [SerializeField]
        private Vector3 _minEndValues = Vector3.one;

        [SerializeField]
        private Vector3 _maxEndValues = Vector3.one; 

        private Vector3 _startLocalPosition;
        private Vector3 _endLocalPosition;

        private Transform _transform;

        protected override bool Initialize()
        {
            _transform = transform;
            // Each axis is drawn separately, so a minimum of (0,0,0) and a maximum of (10,0,0)
            // varies only x.
            _startLocalPosition = new Vector3(
                Random.Range(_minStartValues.x, _maxStartValues.x),
                Random.Range(_minStartValues.y, _maxStartValues.y),
                Random.Range(_minStartValues.z, _maxStartValues.z)
                );
            _endLocalPosition = new Vector3(
                Random.Range(_minEndValues.x, _maxEndValues.x),
                Random.Range(_minEndValues.y, _maxEndValues.y),
                Random.Range(_minEndValues.z, _maxEndValues.z)
                );

            return true;
        }

        protected override void SetProgress(float percent)
        {
            _transform.localPosition = MathUtils.FreeLerp(_startLocalPosition, _endLocalPosition, percent);
        }

        /// <summary>
        /// Replaces the randomized points; a later Initialize call would randomize them again.
        /// </summary>
        public void UpdatePositions(Vector3 newStartPosition, Vector3 newEndPosition)
        {
            _startLocalPosition = newStartPosition;
            _endLocalPosition = newEndPosition;
        }
    }
}
