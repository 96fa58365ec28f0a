/*
 * Makes this object follow a target along a single local axis while keeping their starting offset.
 * Start records the world offset from this object to the target. Each Update moves the helper
 * transform onto the target, reads the helper's local position, subtracts that offset and adds
 * _additionalOffset. It then copies one component into this object's local position.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class FightCameraPoint : MonoBehaviour
    {
        [SerializeField]
        private bool _followX;
        [SerializeField]
        private float _positionOffsetX;
        [SerializeField]
        private bool _followY;
        [SerializeField]
        private float _positionOffsetY;
        [SerializeField]
        private bool _followZ;
        [SerializeField]
        private float _positionOffsetZ;

        private Vector3 _originPosition;

        [SerializeField]
        private Vector3 _originOffset;
        [SerializeField]
        private Vector3 _additionalOffset;
        [SerializeField]
        private Transform _target;
        [SerializeField]
        private Transform _helpPoint;

        private void Start()
        {
            _originOffset = Vector3.zero;

            // The offset is measured in world space but later subtracted from a local position.
            // The two only agree when the helper's parent is unrotated and unscaled.
            _originOffset = _target.position - transform.position;
        }

        void Update()
        {
            if (_target == null)
            {
                return;
            }

            // Moving the helper onto the target converts the target's world position into the
            // local space of the helper's parent.
            _helpPoint.position = _target.position;
            Vector3 localPosition = this.transform.localPosition;
            Vector3 localHelpPosition = _helpPoint.localPosition - _originOffset + _additionalOffset;

            // Only the first enabled flag in the order X, Y, Z takes effect. With both _followX
            // and _followY set, only X follows.
            if (_followX)
            {
                localPosition.x = localHelpPosition.x;
            }
            else if (_followY)
            {
                localPosition.y = localHelpPosition.y;
            }
            else if (_followZ)
            {
                localPosition.z = localHelpPosition.z;
            }

            this.transform.localPosition = localPosition;
        }
    }
}
