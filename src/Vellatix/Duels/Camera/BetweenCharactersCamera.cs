/*
 * Keeps a fight camera beside the midpoint between the player and opponent characters, pushing it
 * out or pulling it in so both stay framed. After the base class places the camera at the scene
 * pivot, Start waits until both character controllers exist, then caches their transforms and
 * their child CameraPoint transforms. Each Update picks a framing routine by screen orientation.
 * Both routines compute the midpoint, may call ZoomOut or ZoomIn, and then place the camera at the
 * midpoint, offset along the player's right axis by _distance. ZoomOut and ZoomIn share the start
 * time, start distance and direction fields, so switching direction restarts the interpolation
 * from the current distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class BetweenCharactersCamera : FightCamera
    {
        private enum Zoom
        {
            In,
            Out,
        }
        [SerializeField]
        private Vector3 _deltaPosition;
        [SerializeField]
        private Vector3 _lookAtDeltaPosition;
        [SerializeField]
        private float _distance;
        [SerializeField]
        private float _maxDistance;
        [SerializeField]
        private float _minDistance;
        [SerializeField]
        private float _zoomSpeed;
        float _time = 2f;

        [Header("For vertical aspect")]
        [SerializeField]
        private float _maxPlayerX;
        [SerializeField]
        private float _playerX;
        [SerializeField]
        private float _playerTrueX;

        [Header("For horizontal aspect")]
        [SerializeField]
        private float _minPlayerY;
        [SerializeField]
        private float _maxPlayerY;
        [SerializeField]
        private float _playerY;


        private Vector3 _debugPosition;
        Transform _playerTarget;
        Transform _opponentTarget;
        Camera _camera;
        Zoom _zoom;
        float _startTime;
        float _startDistance;
        float _zoomDistance;
        Transform _playerCameraPoint;
        Transform _opponentCameraPoint;
        float _targetDistance;
        float _prevFracJourney;

        /// <summary>
        /// Chains base.Start first so the camera begins at the pivot. The waits that follow poll
        /// once per frame, and until they finish Update returns early because the targets are still
        /// null.
        /// </summary>
        protected override IEnumerator Start()
        {
            yield return StartCoroutine(base.Start());

            while (Fight.instance == null)
            {
                yield return 0;
            }

            while(Fight.instance.playerCharacterController == null || Fight.instance.opponentCharacterController == null)
            {
                yield return 0;
            }

            _playerTarget = Fight.instance.playerCharacterController.transform;
            _playerCameraPoint = _playerTarget.GetChildByName("CameraPoint");

            _opponentTarget = Fight.instance.opponentCharacterController.transform;
            _opponentCameraPoint = _opponentTarget.GetChildByName("CameraPoint");

            _camera = this.GetComponent<Camera>();

            // Starts at the closest distance in the In state, so the first ZoomOut call records a
            // fresh start time and start distance.
            _distance = _minDistance;
            _zoom = Zoom.In;
        }

        private void Update()
        {
            if (Fight.instance == null ||
                Fight.instance.playerCharacterController == null ||
                Fight.instance.opponentCharacterController == null || 
                _playerTarget == null ||
                _opponentTarget == null)
            {
                return;
            }

            // Portrait screens compare the viewport X of the player's camera point with
            // thresholds. Landscape screens compare the screen-pixel Y of the player's root with a
            // separate pair of serialized thresholds.
            if (isVerticalAspect)
            {
                ZoomVerticalAspect();
            } else
            {
                ZoomHorizontalAspect();
            }
        }

        private bool isVerticalAspect
        {
            get
            {
                return Screen.width < Screen.height;
            }
        }

        private void ZoomVerticalAspect()
        {

            // Half the vector from the opponent's camera point to the player's. Adding it to the
            // opponent's point gives the midpoint.
            Vector3 delta = (_playerCameraPoint.position - _opponentCameraPoint.position) / 2;

            Vector3 center = _opponentCameraPoint.position + delta + _deltaPosition;
            // The look point starts equal to center and then gets its own offset, so the camera's
            // position and its aim can be tuned separately.
            Vector3 lookAtPoint = _opponentCameraPoint.position + delta + _deltaPosition;
            lookAtPoint += _lookAtDeltaPosition;

            _debugPosition = center;

            // A viewport X below 0 means the player's camera point is past the left edge. A value
            // above _maxPlayerX means there is spare room.
            _playerX = _camera.WorldToViewportPoint(_playerCameraPoint.position).x;

            // This is the horizontal reach used for framing. The player's point is flattened to
            // the opponent root's height, then the opponent root is subtracted and the half delta
            // is added.
            _playerTrueX = (new Vector3(_playerCameraPoint.position.x, _opponentTarget.position.y, _playerCameraPoint.position.z) - _opponentTarget.position + delta).magnitude;

            

            // This is the distance at which a half-width of _playerTrueX fills half the field of
            // view: opposite divided by tan of the angle. For example, a 60 degree field of view
            // and a _playerTrueX of 3 give 3 / 0.577, about 5.2, which is then clamped into
            // [_minDistance, _maxDistance].
            float newDistance = _playerTrueX / Mathf.Tan(_camera.fieldOfView / 2 * Mathf.Deg2Rad);
            newDistance = (newDistance > _maxDistance) ? _maxDistance : ((newDistance < _minDistance) ? _minDistance : newDistance);

            var needUpdateTargetDistance = false;

            // Comparing rounded-up values ignores small changes. A move from 5.2 to 5.9 rounds to
            // 6 both times and keeps the old target. A move to 6.1 rounds to 7, which makes the
            // running zoom restart from the current distance.
            if (Mathf.CeilToInt(newDistance) != Mathf.CeilToInt(_targetDistance))
            {
                _targetDistance = newDistance;
                needUpdateTargetDistance = true;
            }

            // While viewport X is between 0 and _maxPlayerX, neither zoom runs and _distance keeps
            // its last value.
            if (_playerX < 0)
            {
                ZoomOut(needUpdateTargetDistance);
            }
            else if (_playerX > _maxPlayerX)
            {
                ZoomIn(needUpdateTargetDistance);
            }
            

            // The offset along the player's right axis puts the camera to the side of the line
            // between the fighters.
            this.transform.position = center + _playerTarget.right * _distance;
            this.transform.LookAt(lookAtPoint);
        }

        private void ZoomHorizontalAspect()
        {

            // Uses the character roots rather than the CameraPoint children. The camera looks
            // straight at center, with no extra look-at offset.
            Vector3 delta = (_playerTarget.position - _opponentTarget.position) / 2;

            Vector3 center = _opponentTarget.position + delta + _deltaPosition;

            _debugPosition = center;

            
            // This Y is in screen pixels, so _minPlayerY and _maxPlayerY are pixel values and
            // depend on the resolution.
            _playerY = _camera.WorldToScreenPoint(_playerTarget.position).y;

            _playerTrueX = (_playerTarget.position - delta).magnitude;

            if (_playerY < _minPlayerY)
            {
                ZoomOut(false);
            }
            else if (_playerY > _maxPlayerY)
            {
                ZoomIn(false);
            }

            this.transform.position = center +  _playerTarget.right * _distance;
            this.transform.LookAt(center);
        }

        /// <summary>
        /// Moves _distance toward _maxDistance at _zoomSpeed units per second. Switching from In,
        /// or a recalculate request, records the start time, start distance and remaining span.
        /// Later calls keep advancing that same interpolation.
        /// </summary>
        private void ZoomOut(bool recalculate)
        {
            if (_zoom != Zoom.Out || recalculate)
            {
                _zoom = Zoom.Out;
                _startTime = Time.time;
                _zoomDistance = _maxDistance - _distance;
                _startDistance = _distance;
            }

            // The fraction is elapsed time times speed divided by the span, and Lerp clamps it at
            // 1 so _distance then holds at the maximum. Example: start 5, max 10, speed 2; after 1
            // second the fraction is 0.4 and _distance is 7. A zero span only happens when the
            // start already equals the maximum, so the 0.5 fallback also yields the maximum.
            float distCovered = (Time.time - _startTime) * _zoomSpeed;

            // Fraction of journey completed equals current distance divided by total distance.
            float fracJourney = _zoomDistance == 0 ? 0.5f : distCovered / _zoomDistance;

            _distance = Mathf.Lerp(_startDistance, _maxDistance, fracJourney);
        }

        /// <summary>
        /// Mirrors ZoomOut toward _minDistance. It resets when leaving the Out state or when
        /// recalculate is true.
        /// </summary>
        private void ZoomIn(bool recalculate)
        {
            if (_zoom == Zoom.Out || recalculate)
            {
                _zoom = Zoom.In;
                _startTime = Time.time;
                _zoomDistance = _distance - _minDistance;
                _startDistance = _distance;
            }

            // A zero span means the start already equals _minDistance, so whatever fraction is
            // reused, the Lerp still gives the minimum.
            float distCovered = (Time.time - _startTime) * _zoomSpeed;

            // Fraction of journey completed equals current distance divided by total distance.
            float fracJourney = _zoomDistance == 0 ? _prevFracJourney : distCovered / _zoomDistance;
            _prevFracJourney = fracJourney;

            _distance = Mathf.Lerp(_startDistance, _minDistance, fracJourney);
        }


        /// <summary>
        /// Draws the last computed center in the Scene view for tuning.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(_debugPosition, 0.2f);
        }
    }
}
