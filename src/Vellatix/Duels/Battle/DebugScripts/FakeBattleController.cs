/*
 * Debug controller that plays actions on demand instead of running the whole queue. C_Battle is
 * reduced to a loop that re-checks the distance whenever _distanceAchieved is false. Pressing
 * Space runs the first queued action through ExecuteAction without removing it from the queue.
 * Each run stops the previous one, lines the fighters up, executes the action, then clears
 * _distanceAchieved so the loop checks the distance again. Unlike the base loop, it waits only for
 * the action to be finalized, not for a response. FakeInit sets the spawn transforms directly.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
    public class FakeBattleController : BattleController {
        Coroutine _actionCoroutine;

        bool _distanceAchieved;

        public bool usePlayerOne = true;

        /// <summary>
        /// Never ends; after each distance check it sets the flag on the next frame.
        /// </summary>
        protected override IEnumerator C_Battle() {
            while (true) {
                if (!_distanceAchieved) {
                    yield return CheckDistance();
                }
                
                yield return 0;
                _distanceAchieved = true;
            }
        }

        void Update() {
            if (Input.GetKeyUp(KeyCode.Space)) {
                // LINQ First throws if the queue is empty, and the same action is replayed on
                // every press.
                ExecuteAction(battle.actions.First());
            }
        }

        /// <summary>
        /// Stopping the earlier coroutine first means only one action runs at a time.
        /// </summary>
        public void ExecuteAction(BattleAction action) {
            action.ResetHits();

            if (_actionCoroutine != null) {
                StopCoroutine(_actionCoroutine);
                _actionCoroutine = null;
            }

            _actionCoroutine = StartCoroutine(C_ExecuteAction(action));
        }

        public IEnumerator C_ExecuteAction(BattleAction action) {
            _currentAction = action;

            player1Controller.target = player2Controller;
            player1Controller.lookRotation = Quaternion.LookRotation(Vector3.right);

            player2Controller.target = player1Controller;
            player2Controller.lookRotation = Quaternion.LookRotation(Vector3.left);

            yield return StartCoroutine(CheckDistance(_currentAction));

            player1Controller.PrepareForNextAction(action, action.isPlayer);
            player2Controller.PrepareForNextAction(action, !action.isPlayer);

            if (action.isPlayer) {
                player1Controller.HideWeapon(_currentAction.info.animation);
                yield return player1Controller.ExecuteAction(action);
                player1Controller.ShowWeapon(_currentAction.info.animation);
            } else {
                player2Controller.HideWeapon(_currentAction.info.animation);
                yield return player2Controller.ExecuteAction(action);
                player2Controller.ShowWeapon(_currentAction.info.animation);
            }

            // Cleared here so that C_Battle runs CheckDistance again before the next action.
            _distanceAchieved = false;

            while (_currentAction.info.type == BattleValueType.Attack && !_currentAction.finalized) {
                yield return 0;
            }
        }

        /// <summary>
        /// With no current action set, falls back to the base version, which then receives a null
        /// action and returns at once.
        /// </summary>
        protected override IEnumerator CheckDistance() {
            if (_currentAction != null) {
                yield return StartCoroutine(CheckDistance(_currentAction));
            } else {
                yield return StartCoroutine(base.CheckDistance());
            }
        }

        public void FakeInit(Transform player1Position, Transform player2Position) {
            _player1Position = player1Position;
            _player2Position = player2Position;
        }
    }
}
