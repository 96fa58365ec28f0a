/*
 * Runs one duel from setup to result. Init stores the battle, builds both character controllers
 * from it, prepares their particles, shows the battle screen and keeps the display awake.
 * StartBattle waits for an optional tutorial step and then starts C_Battle. C_Battle dequeues
 * actions one at a time, lines the fighters up and has the attacker execute, then waits for each
 * attack to be finalized and answered. OnHit is invoked from outside this class; it reacts to each
 * hit by starting the defender's response or by finishing the battle. _currentAction is the state
 * that C_Battle, OnHit and C_FinishBattle share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels {
    public class BattleController : Singleton<BattleController> {
        /// <summary>
        /// Raised with battle.isWin at the end of C_FinishBattle, three seconds after the finish
        /// sequence begins.
        /// </summary>
        public static event System.Action<bool> EndBattleResultEvent;
        protected override BattleController GetThis() { return this; }

        public static event System.Action OnInited;

        /// <summary>
        /// Set to true only in C_FinishBattle and never reset by this class.
        /// </summary>
        public bool battleEnded { get; private set; } = false;
        public BaseBattle battle { get; private set; }

        public BattleCharacterController player1Controller { get; private set; }
        public BattleCharacterController player2Controller { get; private set; }

        [SerializeField]
        protected Transform _player1Position;

        public Transform player1Position { get { return _player1Position; } }

        [SerializeField]
        protected Transform _player2Position;
        public Transform player2Position { get { return _player2Position; } }

        [SerializeField]
        private float _slowestTime = 0.3f;
        

        /// <summary>
        /// The battle must be assigned before the controllers are created and the particles
        /// refreshed, because RefreshPlayerControllersParticles reads battle.actions.
        /// </summary>
        public void Init(BaseBattle battle)
        {
            this.battle = battle;

            player1Controller = battle.CreatePlayer1Controller(this);
            player2Controller = battle.CreatePlayer2Controller(this);

            RefreshPlayerControllersParticles();

            Singleton<GUIGame>.instance.ShowBattleScreen();  

            // C_FinishBattle sets this back to a 60 second timeout when the battle ends.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

			if (OnInited != null)
				OnInited();
        }


        [SerializeField]
        private LocalTutorialFrameBaseStepInfo _stepRequiredBeCompleted;

        /// <summary>
        /// Becomes true only after the tutorial wait ends. The guard in StartBattle therefore
        /// blocks only calls made after C_Battle has been started.
        /// </summary>
        public bool battleStarted { get; protected set; }

        public void StartBattle() {
            if(!battleStarted) {
                StartCoroutine("C_WaitForCompleteStep");
            }
        }

        private IEnumerator C_WaitForCompleteStep() {
            // Polls once per frame. It stops when there is no required step, when no
            // LocalTutorialController instance exists, or when the step reports completed.
            while(_stepRequiredBeCompleted != null && Singleton<LocalTutorialController>.instance != null && !_stepRequiredBeCompleted.IsCompleted()) {
                yield return 0;
            }

            StartCoroutine("C_Battle");
            battleStarted = true;
        }

        /// <summary>
        /// Both controllers receive the same data: a dictionary that maps each action's info to its
        /// "Particles" asset, and the info of every queued action for hit effects. That info array
        /// keeps repeats when several actions share one info.
        /// </summary>
        private void RefreshPlayerControllersParticles() {
            player1Controller.GetComponentInChildren<BattleCharacterParticles>().RefreshParticles(ArrayUtils.ToUniqueDictionary(battle.actions, (BattleAction a) => { return a.info; }, (BattleAction a) => { return a.info.Load<AnimationParticlesInfo>("Particles"); }));
            player1Controller.GetComponentInChildren<BattleCharacterParticles>().RefreshHitParticles(battle.actions.Select((BattleAction a) => { return a.info; }).ToArray());

            player2Controller.GetComponentInChildren<BattleCharacterParticles>().RefreshParticles(ArrayUtils.ToUniqueDictionary(battle.actions, (BattleAction a) => { return a.info; }, (BattleAction a) => { return a.info.Load<AnimationParticlesInfo>("Particles"); }));
            player2Controller.GetComponentInChildren<BattleCharacterParticles>().RefreshHitParticles(battle.actions.Select((BattleAction a) => { return a.info; }).ToArray());
        }

        /// <summary>
        /// Yields one frame, then waits until Init has assigned a battle, so StartBattle may be
        /// called before Init.
        /// </summary>
        protected virtual IEnumerator C_Battle()
        {
            yield return null;

            while (battle == null)
                yield return 0;

            Debug.Log("Start battle with " + battle.actions.Count + " actions");

            // The two fighters target each other, with player 1 facing +x and player 2 facing -x.
            player1Controller.target = player2Controller;
            player1Controller.lookRotation = Quaternion.LookRotation(Vector3.right);

            player2Controller.target = player1Controller;
            player2Controller.lookRotation = Quaternion.LookRotation(Vector3.left);

            while (battle.actions.Count > 0)
            {
                _currentAction = battle.actions.Dequeue();
                _currentAction.ResetHits();
                // isLast is true when this dequeue emptied the queue. For example, with 3 queued
                // actions only the third has isLast set.
                _currentAction.isLast = battle.actions.Count == 0;

                // The side that owns the action receives true and the other side receives false.
                player1Controller.PrepareForNextAction(_currentAction, _currentAction.isPlayer);
                player2Controller.PrepareForNextAction(_currentAction, !_currentAction.isPlayer);

                player1Controller.CheckAndProcessStatuses(_currentAction);
                player2Controller.CheckAndProcessStatuses(_currentAction);

                yield return StartCoroutine(CheckDistance());

                var attackController = _currentAction.isPlayer ? player1Controller : player2Controller;
                var responsePlayerController = _currentAction.isPlayer ? player2Controller : player1Controller;

                // If the attacker's health is already at or below 0 on the last action, for
                // example after status processing, nothing is executed and the battle finishes
                // instead.
                if (currentAction.isLast && attackController.health <= 0)
                {
                    _currentAction.finalized = true;
                    FinishBattle();
                }
                else if (_currentAction.isPlayer)
                {
                    player1Controller.HideWeapon(_currentAction.info.animation);
                    yield return player1Controller.ExecuteAction(_currentAction);
                    player1Controller.ShowWeapon(_currentAction.info.animation);
                }
                else
                {
                    player2Controller.HideWeapon(_currentAction.info.animation);
                    yield return player2Controller.ExecuteAction(_currentAction);
                    player2Controller.ShowWeapon(_currentAction.info.animation);
                }

                // For Attack actions, waits until the action is finalized (by OnHit or
                // C_FinishBattle) and the defender has responded. Actions of other types move
                // straight on to the next action.
                while (_currentAction.info.type == BattleValueType.Attack && (!_currentAction.finalized || !responsePlayerController.responded))
                {
                    yield return 0;
                }
            }

            // Attacks reach FinishBattle through OnHit or the health check above; a last Defensive
            // action is finished here instead.
            if (_currentAction.isLast && _currentAction.info.type == BattleValueType.Defensive)
            {
                FinishBattle();
            }

			// FinishBattle only starts a coroutine, so this event fires before the finish
			// sequence's 3 second wait has ended.
			if (OnBattleFinished != null)
				OnBattleFinished(battle);
        }

        public BattleAction currentAction { get { return _currentAction; } }

        #region CheckDistance

        /// <summary>
        /// Uses the shared current action; FakeBattleController overrides this method.
        /// </summary>
        protected virtual IEnumerator CheckDistance() {
            yield return StartCoroutine(CheckDistance(_currentAction));
        }

        /// <summary>
        /// Melee aims for 2 units and ranged for the animation's range, with a 0.5 tolerance. For
        /// example, at a melee distance of 3.2 the gap is 1.2 &gt; 0.5, so both fighters move; at
        /// 2.3 the gap is 0.3 and nobody moves.
        /// </summary>
        protected IEnumerator CheckDistance(BattleAction nextAction) {
            const float minMeleeDistance = 2;
            float targetDistance = minMeleeDistance;
            const float error = 0.5f;

            if (nextAction == null) {
                yield break;
            }

            var actionAnimation = nextAction.info.animation;
            var animationModificators = actionAnimation.modificators;
            if ((animationModificators & BattleAnimationInfo.BattleAnimationModificators.Ranged) == BattleAnimationInfo.BattleAnimationModificators.Ranged) {
                targetDistance = nextAction.info.animation.range;
            }

            {
                var distance = Vector3.Distance(player1Controller.animatorTransform.position, player2Controller.animatorTransform.position);
                if (Mathf.Abs(targetDistance - distance) > error) {
                    bool isLeft = player1Controller.animatorTransform.localPosition.x < minMeleeDistance;
                    bool isRight = player2Controller.animatorTransform.localPosition.x > -minMeleeDistance || !isLeft;

                    StartCoroutine(player1Controller.AchieveDistance(player2Controller.animatorTransform, targetDistance, isLeft));
                    StartCoroutine(player2Controller.AchieveDistance(player1Controller.animatorTransform, targetDistance, isRight));
                }
            }

            // The condition uses &&, so the wait ends as soon as either controller reaches Ready.
            while (player1Controller.state != BattleCharacterState.Ready && player2Controller.state != BattleCharacterState.Ready)
            {
                yield return null;
            }
        }

        #endregion

        private void FinishBattle() {
            StartCoroutine("C_FinishBattle");
        }

        /// <summary>
        /// Setting finalized lets C_Battle's wait loop exit. The loser shows the current action's
        /// hit before playing its defeat, and OnCharacterDefeated receives player 1 when
        /// battle.isWin is false, otherwise player 2.
        /// </summary>
        private IEnumerator C_FinishBattle() {

            _currentAction.finalized = true;
            battleEnded = true;

            if (battle.isWin) {
                player1Controller.Victory();
                player2Controller.ShowHit(_currentAction);
                player2Controller.Defeat();
                MusicController.instance.Volume("win", 1, 0.1f);
            } else {
                player1Controller.ShowHit(_currentAction);
                player1Controller.Defeat();
                player2Controller.Victory();
                MusicController.instance.Volume("lose", 1, 0.1f);
            }

            MusicController.instance.PlayOneShot("battleEnd", 1);

			if (OnCharacterDefeated != null)
				OnCharacterDefeated(!battle.isWin ? player1Controller : player2Controller);

			yield return new WaitForSeconds(3);

            Screen.sleepTimeout = 60;
			if (EndBattleResultEvent != null) EndBattleResultEvent(battle.isWin);
        }

        public static event System.Action<BattleAction> OnBattleActionResponse;
        public static event System.Action<BaseBattle> OnBattleFinished;
        public static event System.Action<BattleAction> OnActionCommitted;
        public static event System.Action<BattleAction> DamageDealt;
        public static event System.Action<BattleCharacterController> OnCharacterDefeated;

        #region Actions
        /// <summary>
        /// Shared by C_Battle, OnHit, C_FinishBattle and subclasses.
        /// </summary>
        protected BattleAction _currentAction;
        public void CommitAction() {
            if (OnActionCommitted != null)
                OnActionCommitted(_currentAction);
        }

        /// <summary>
        /// Holds the defender's running response so that the next hit can stop it before starting a
        /// new one.
        /// </summary>
        Coroutine _currentResponseCoroutine;

        /// <summary>
        /// Does nothing when there is no current action. If the action is not the last one, or
        /// Hit() returns true, the defender responds. The action is then either prepared for
        /// another hit or marked finalized, which releases C_Battle. Only a last action for which
        /// Hit() returns false finishes the battle.
        /// </summary>
        public void OnHit() {
            if (_currentAction != null) {

                CommitAction();

                if (_currentResponseCoroutine != null) {
                    StopCoroutine(_currentResponseCoroutine);
                    _currentResponseCoroutine = null;
                }

                if (DamageDealt != null) {
                    DamageDealt(_currentAction);
                }

                if (!_currentAction.isLast || _currentAction.Hit()) {
                    if (_currentAction.isPlayer) {
                        _currentResponseCoroutine = player2Controller.ExecuteResponse(_currentAction);
                    } else {
                        _currentResponseCoroutine = player1Controller.ExecuteResponse(_currentAction);
                    }

                    if (_currentAction.Hit()) {
                        if (_currentAction.isPlayer) {
                            player2Controller.PrepareForNextAction(_currentAction, false);
                        } else {
                            player1Controller.PrepareForNextAction(_currentAction, false);
                        }
                    } else {
                        _currentAction.finalized = true;
                    }
                } else {
                    FinishBattle();
                }

                if (OnBattleActionResponse != null) {
                    OnBattleActionResponse(_currentAction);
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Any controller other than player 1's, including null, gets player 1's controller back.
        /// </summary>
        public BattleCharacterController GetOpponentFor(BattleCharacterController controller) {
            if (controller == player1Controller) {
                return player2Controller;
            }
            return player1Controller;
        }

        #endregion
    }
}
