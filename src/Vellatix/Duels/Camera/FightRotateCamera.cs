/*
 * Orbits a camera around the centroid of all ally and opponent characters and backs away when any
 * of them is not fully rendered. Start waits until each side has at least one non-null controller,
 * then caches every controller's transform and, on portrait screens, places the camera beside the
 * centroid. On portrait screens, Update aims at the centroid, zooms out while any target is off
 * screen, and orbits around the vertical axis. It then sets the position behind the camera's
 * forward direction at _distance, never below the look point. On landscape screens the routine it
 * calls is empty, so the camera stays where it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Vellatix.Duels
{
    public class FightRotateCamera : MonoBehaviour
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
        private float _maxDistance;
        [SerializeField]
        private float _minDistance;
        [SerializeField]
        private float _distance;
        [SerializeField]
        private float _zoomSpeed;
        float _time = 2f;
        [Range(0, 1)]
        [SerializeField]
        private float _rotateSpeed;
        private Transform[] _playerTargets;
        private Transform[] _opponentTargets;
        private Transform[] _allTargets;
        Camera _camera;
        Zoom _zoom;
        float _rotateAngle;
        Vector3 _center;
        float _startTime;
        float _startDistance;
        float _zoomDistance;

        /// <summary>
        /// Counts only non-null entries, so arrays that hold nulls still wait until each side has a
        /// live controller.
        /// </summary>
        private bool isFightReady
        {
            get
            {
                return Fight.instance != null && Fight.instance.allAllyControllers != null && Fight.instance.allOpponentsControllers != null &&
                    Fight.instance.allAllyControllers.SelectNotNull().Count() > 0 && Fight.instance.allOpponentsControllers.SelectNotNull().Count() > 0;
            }
        }

        private IEnumerator Start()
        {
            while (Fight.instance == null)
            {
                yield return 0;
            }

            while (!isFightReady)
            {
                yield return 0;
            }

            // This snapshot is taken once. Controllers added to the fight later are not followed.
            _playerTargets = Fight.instance.allAllyControllers.Select(c => c.transform).ToArray();
            _opponentTargets = Fight.instance.allOpponentsControllers.Select(c => c.transform).ToArray();
            List<Transform> allTargetsList = new List<Transform>();
            allTargetsList.AddRange(_playerTargets);
            allTargetsList.AddRange(_opponentTargets);
            _allTargets = allTargetsList.ToArray();

            _camera = this.GetComponent<Camera>();
            _zoom = Zoom.Out;

            if (isVerticalAspect)
            {
                PlaceVerticalPosition();
            } else
            {
                ZoomHorizontalAspect();
            }
        }

        private void Update()
        {
            if (!isFightReady)
            {
                return;
            }

            // Framing stops, leaving the camera where it is, once player1Controller's health is no
            // longer above zero.
            if (Singleton<BattleController>.instance.player1Controller.health > 0 || Singleton<BattleController>.instance.player1Controller.health > 0)
            {
                if (isVerticalAspect)
                {
                    ZoomVerticalAspect();
                }
                else
                {
                    ZoomHorizontalAspect();
                }
            }
        }

        private bool isVerticalAspect
        {
            get
            {
                return Screen.width < Screen.height;
            }
        }

        private void PlaceVerticalPosition()
        {
            // The centroid is the summed position divided by the count. Targets at (0,0,0) and
            // (4,0,2) give (2,0,1).
            _center = _allTargets.Sum(a => a.position) / _allTargets.Length;
            // Uses the first ally's right axis as the sideways offset.
            this.transform.position = _center + _playerTargets.First().right * _distance;
        }

        private void ZoomVerticalAspect()
        {
            _center = _allTargets.Sum(a => a.position) / _allTargets.Length;
            Vector3 lookPoint = _center + _lookAtDeltaPosition;
            _camera.transform.LookAt(lookPoint);

            // A target counts as visible only if every enabled renderer under it is visible.
            // Renderer.isVisible is true for any camera, including the editor's Scene view. A
            // target with no enabled renderers counts as on screen.
            if (!_allTargets.All(t => isInScreen(t)))
            {
                ZoomOut();
            }


            // Rotation happens after LookAt and before repositioning, so the new position is built
            // from the rotated forward vector.
            Rotate();

            // Летающая камера)
            Vector3 position = _center + _deltaPosition + transform.forward * -1 * _distance;
            // Raises the camera to the look point's height when it would be lower. Only the Y
            // component changes.
            if (position.y < lookPoint.y)
            {
                position = new Vector3(position.x, lookPoint.y, position.z);
            }

            this.transform.position = position;
        }

        private bool isInScreen(Transform obj)
        {
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>().Where(r => r.enabled).ToArray();
            return renderers.All(r => r.isVisible);
        }

        /// <summary>
        /// _rotateSpeed is degrees per frame, so the orbit speed depends on the frame rate. A value
        /// of 0.5 at 60 frames per second is 30 degrees per second.
        /// </summary>
        private void Rotate()
        {
            _camera.transform.RotateAround(_center, Vector3.up, _rotateSpeed);
        }

        private void ZoomHorizontalAspect()
        {
        }

        /// <summary>
        /// Uses the same time-based interpolation toward _maxDistance as the between-characters
        /// camera: the fraction is elapsed time times _zoomSpeed divided by the span, and Lerp
        /// clamps it.
        /// </summary>
        private void ZoomOut()
        {
            if (_zoom != Zoom.Out)
            {
                _zoom = Zoom.Out;
                _startTime = Time.time;
                _zoomDistance = _maxDistance - _distance;
                _startDistance = _distance;
            }

            float distCovered = (Time.time - _startTime) * _zoomSpeed;

            // Fraction of journey completed equals current distance divided by total distance.
            float fracJourney = distCovered / _zoomDistance;

            _distance = Mathf.Lerp(_startDistance, _maxDistance, fracJourney);
        }
    }
}
