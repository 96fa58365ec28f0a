/*
 * Trails the player character from behind, easing both position and aim toward points taken from
 * the player's facing. Start reads the player transform from Fight.instance, so the fight and its
 * player controller must exist by then. It then launches two endless coroutines that each update
 * once per frame, at end of frame. One eases the local position toward a point one unit behind the
 * target plus _deltaPosition. The other eases a look point three units ahead of the target and
 * aims the camera at it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterFollowerCamera : MonoBehaviour
    {
        [SerializeField]
        Transform _target;
        [SerializeField]
        private Vector3 _deltaPosition;
        [SerializeField]
        private Vector3 _forwardPointDeltaPosition;
        [SerializeField]
        private Vector3 _deltaRotation;
        [SerializeField]
        private float _speed;

        private Vector3 _debugLookAtPoint;
        private Vector3 _debugForwardPoint;
        private Vector3 _debugBackwardPoint;

        private void Start()
        {
            _target = Fight.instance.playerCharacterController.transform;
            StartCoroutine(C_FollowPosition());
            StartCoroutine(C_FollowRotation());
        }

        IEnumerator C_FollowPosition()
        {
            while (true)
            {
                _debugBackwardPoint = _target.forward * -1;
                // _speed is a per-frame Lerp fraction, not units per second. A value of 0.1 closes
                // a tenth of the remaining gap each frame.
                transform.localPosition = Vector3.Lerp(transform.localPosition,_target.position + (_target.forward * -1 + _deltaPosition), _speed);
                yield return new WaitForEndOfFrame();
            }
        }

        IEnumerator C_FollowRotation()
        {
            // trueLookPoint persists across iterations, so the aim eases toward the goal instead
            // of snapping to it.
            Vector3 trueLookPoint = _target.position;
            while (true)
            {
                Vector3 lookPoint = _target.position + (_target.forward * 3);
                lookPoint += _forwardPointDeltaPosition;
                _debugForwardPoint = lookPoint;
                trueLookPoint = Vector3.Lerp(trueLookPoint, lookPoint, _speed);
                // The offset is added to the persistent point after each Lerp. At rest the aim
                // therefore settles at lookPoint plus _deltaRotation divided by _speed; with a
                // _speed of 0.25 that is four times _deltaRotation.
                trueLookPoint += _deltaRotation;
                _debugLookAtPoint = trueLookPoint;
                transform.LookAt(trueLookPoint);
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Scene-view markers: magenta is the eased aim and red is the raw forward point. The cyan
        /// sphere sits at the backward direction vector, and the ray shows three units behind the
        /// target.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(_debugLookAtPoint, 0.2f);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(_debugForwardPoint, 0.2f);

            Gizmos.color = Color.cyan;
            Gizmos.DrawSphere(_debugBackwardPoint, 1f);

            if (_target != null)
            {
                Gizmos.DrawRay(_target.transform.position, _target.forward * -3);
            }
        }
    }
}
