/*
 * Moves a timeline marker horizontally in step with a character's battle actions. Start waits
 * until the actions list has items and both battle players exist, then reads the character
 * controller and the action array from data sources and subscribes. After three more frames it
 * records the first action's item x as a baseline and enables movement. Each ActionStartExecute
 * event advances the action index and targets a new x from the gap between the matching list
 * items. FixedUpdate then interpolates towards that target at |_speed| units per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class GUITimeline : MonoBehaviour
    {
        /// <summary>
        /// Rate in local units per second; a positive value subtracts each delta from x, and a
        /// negative one adds it.
        /// </summary>
        [SerializeField]
        private float _speed;
        [SerializeField]
        private GUIList _playerActionsList;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(BattleCharacterController))]
        private PropertyDelegate _characterControllerSource;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(BattleAction[]))]
        private PropertyDelegate _battleActionsSource;
        private Vector3 _targetPoint;
        /// <summary>
        /// End of the current move; Vector3.zero until the first move.
        /// </summary>
        private Vector3 _nextPosition;
        /// <summary>
        /// Start time, length and origin of the current move, read by FixedUpdate.
        /// </summary>
        private float _startTime;
        private float _distance;
        private Vector3 _startPosition;
        private IEnumerator Start()
        {
            _zeroPoint = base.transform.localPosition;
            _targetPoint = base.transform.localPosition;
            // Item positions are needed, so this waits until the list is populated.
            while (_playerActionsList == null || _playerActionsList.currentListItems.Count == 0)
            {
                yield return 0;
            }
            // Both player controllers must exist before the data sources are read.
            while (Singleton<BattleController>.instance == null || Singleton<BattleController>.instance.player1Controller == null || Singleton<BattleController>.instance.player2Controller == null)
            {
                yield return 0;
            }
            if (_characterController == null)
            {
                _characterController = PropertyDelegateUtils.Get<BattleCharacterController>(_characterControllerSource);
            }
            _battleActions = PropertyDelegateUtils.Get<BattleAction[]>(_battleActionsSource);
            Subscribe();
            // Three frames pass before the baseline x is read from the list.
            yield return 0;
            yield return 0;
            yield return 0;
            ResetPosition();
            // FixedUpdate moves nothing until this is set.
            this.started = true;
        }

        private void _characterController_ActionStartExecute(BattleAction action)
        {
            // The index rises before MoveNext, so the first event (0 to 1) targets the second
            // action's item; the action argument itself is unused.
            _currentActionIndex++;
            MoveNext(action);
        }

        private void OnEnable()
        {
            Subscribe();
        }
        private void OnDisable()
        {
            Unsubscribe();
        }
        private void Subscribe()
        {
            // The guard means OnEnable and Start together add the handler only once; if the
            // controller is not yet resolvable, nothing is marked and Start tries again.
            if (_subscribed)
            {
                return;
            }
            if (_characterController == null)
            {
                _characterController = PropertyDelegateUtils.Get<BattleCharacterController>(_characterControllerSource);
            }
            if (_characterController != null)
            {
                _subscribed = true;
                _characterController.ActionStartExecute += _characterController_ActionStartExecute;
            }
        }
        private void Unsubscribe()
        {
            if (!_subscribed)
            {
                return;
            }
            _subscribed = false;
            if (_characterController != null)
            {
                _characterController.ActionStartExecute -= _characterController_ActionStartExecute;
            }
        }

        private void FixedUpdate()
        {
            if (!started)
            {
                return;
            }
            // For example, speed -200, 1 s elapsed and distance 400 give a factor of 0.5, which is
            // halfway; Lerp clamps factors above 1, so the marker stops at the target.
            float timeDelta = (Time.time - _startTime) * Mathf.Abs(_speed);
            // A zero distance jumps straight to the target instead of dividing by zero.
            float lerpFactor = (this._distance == 0f) ? 1f : (timeDelta / this._distance);
            base.transform.localPosition = Vector3.Lerp(this._startPosition, this._nextPosition, lerpFactor);
        }

        private void MoveNext(BattleAction action)
        {
            // Snaps to the previous target, so each move starts where the last one was meant to
            // end; this is skipped before the first move, while _nextPosition is still zero.
            if (_nextPosition != Vector3.zero)
            {
                base.transform.localPosition = this._nextPosition;
            }
            float delta = GetNextPositionDelta();
            // Only x changes; for example, delta 120 with a positive speed moves from x 0 to x
            // -120.
            _nextPosition = new Vector3(base.transform.localPosition.x - delta * (_speed >= 0 ? 1 : -1), base.transform.localPosition.y, base.transform.localPosition.z);
            _startTime = Time.time;
            _distance = (this._nextPosition - base.transform.localPosition).magnitude;
            _startPosition = base.transform.localPosition;
        }

        private float GetNextPositionDelta()
        {
            if (Singleton<BattleController>.instance == null)
            {
                return 0f;
            }
            // Past the last action, or at a null entry, there is no movement.
            BattleAction action = _currentActionIndex >= _battleActions.Length ? null : _battleActions[_currentActionIndex];
            if (action == null)
            {
                return 0f;
            }
            // Finds the list item bound to this action by Equals; when none is found, there is no
            // movement.
            GUIListItem listItem = _playerActionsList.currentListItems.SelectNotNull().Where(i => i.item != null).Where(i => action.Equals(i.item)).FirstOrDefault();
            if (listItem == null)
            {
                return 0f;
            }
            float delta;
            // The first move measures from the baseline x recorded by ResetPosition; later moves
            // measure from the previously matched item, using absolute x.
            if (_prevItem == null)
            {
                Vector3 lp = listItem.transform.localPosition;
                delta = Mathf.Abs(lp.x) - _initX * (_speed >= 0 ? 1 : -1);
            }
            else
            {
                delta = Mathf.Abs(listItem.transform.localPosition.x) - Mathf.Abs(_prevItem.localPosition.x);
            }
            // Remembered so the next delta is measured from item to item.
            _prevItem = listItem.transform;
            return delta;
        }

        private void ResetPosition()
        {
            // Records the current action's item x as the baseline and puts the marker at the local
            // origin.
            BattleAction action = _currentActionIndex >= _battleActions.Length ? null : _battleActions[_currentActionIndex];
            GUIListItem listItem = _playerActionsList.currentListItems.SelectNotNull().Where(i => i.item != null).Where(i => action.Equals(i.item)).FirstOrDefault();
            _initX = listItem.transform.localPosition.x;
            base.transform.localPosition = Vector3.zero;
        }

        private Transform _prevItem;
        private Vector3 _zeroPoint;
        private bool started;
        private BattleCharacterController _characterController;
        private BattleAction[] _battleActions;
        private bool _subscribed;
        /// <summary>
        /// Action the marker heads to; starts at 0 and grows by one per ActionStartExecute.
        /// </summary>
        private int _currentActionIndex;
        /// <summary>
        /// Local x of the first action's list item, the reference for the first delta.
        /// </summary>
        private float _initX;
    }
}
