/*
 * After the parent BattleCharacterController's health reaches zero or below, this pulls its
 * transform back toward the parent every frame. Local x/z position and local rotation are eased
 * toward zero, and local y is snapped to zero at most once per _fixStepSeconds. Each correction
 * applies only when its flag is set.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class AnimationMovingRotationFixer : MonoBehaviour
    {
        [SerializeField]
        private bool _fixPosition;
        [SerializeField]
        private bool _fixYPosition;
        [SerializeField]
        private bool _fixRotation;
        [SerializeField]
        private float _fixStepSeconds;

        [SerializeField]
        private float _speed;

        private float _startTime;

        private BattleCharacterController _characterController;

        private void Start()
        {
            _characterController = GetComponentInParent<BattleCharacterController>();
        }

        private void Update()
        {
            // Does nothing while the character is alive or when no controller was found in the
            // parents.
            if (_characterController == null || _characterController.health > 0)
            {
                return;
            }
            if (_fixPosition)
            {
                // A constant Lerp factor each frame removes a fixed share of the remaining offset.
                // With _speed 0.1, an x of 1 becomes 0.9, then 0.81, and so on, so the easing
                // speed depends on frame rate.
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(0, transform.localPosition.y, 0), _speed);
            }
            if (_fixRotation)
            {
                var currentRotation = transform.localRotation;
                var zeroRotation = Quaternion.identity;
                currentRotation = Quaternion.Lerp(currentRotation, zeroRotation, _speed);
                transform.localRotation = currentRotation;
            }
            // _startTime starts at 0, so the first snap happens once Time.time passes
            // _fixStepSeconds.
            if (_fixYPosition && Time.time - _startTime > _fixStepSeconds)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
                _startTime = Time.time;
            }
        }
    }
}
