/*
 * Runs one fighter in a duel: it holds health and active statuses, turns incoming actions into
 * damage, healing and status changes, and hands animation, particles, damage digits and sound to
 * sibling components. Init must run before any action, because it sets health and creates the
 * status list. Each turn, PrepareForNextAction picks attack or response mode, then ExecuteAction
 * (attacker) or ExecuteResponse (defender) plays it, and CheckAndProcessStatuses ticks held
 * statuses. A per-frame coroutine started in Start keeps telling the animator whether to step back
 * from the opponent until the battle ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(BattleCharacterAnimator))]
    [RequireComponent(typeof(CharacterView))]
    public class BattleCharacterController : MonoBehaviour
    {
        /// <summary>
        /// Weapon and offhand scalers are optional; HideOrShowArms skips a null one.
        /// </summary>
        [SerializeField] private TransformScaler _weaponScaler;
        [SerializeField] private TransformScaler _offhandScaler;
        [SerializeField] private Transform _animatorTransform;
        /// <summary>
        /// Spawn points for floating damage digits; _effectsPointGenerator gives the points for hit
        /// particles.
        /// </summary>
        [SerializeField] private CharacterPunchEffectRange _digitsPointGenerator;
        [SerializeField] private CharacterPunchEffectRange _effectsPointGenerator;
        
        private CharacterView _view;
        private BattleController _controller;
        private BattleCharacterParticles _particles;
        private BattleAnimationMover _characterAnimationMover;
        
        private AudioController _audioController;
        /// <summary>
        /// Set by PrepareForNextAction and read later by CommitCast to apply a defensive action's
        /// healing to this character.
        /// </summary>
        private BattleAction _currentAction;
        
        private Quaternion _lookRotation;

        public event Action<BattleAction> ActionStartExecute;
        public event Action<BattleStatus> OnStatusApplied;

        public event Action OnStatusesProcessed;
        
        public event Action<BattleStatus> OnStatusRemoved;
        
        public event Action OnDefeated;
        
        public Character character => _view.character;
        /// <summary>
        /// Starting health from Init; it caps healing in status ticks and CommitCast, while hits in
        /// ShowHit are not capped by it.
        /// </summary>
        public int initialHealt { get; private set; }
        public int health { get; private set; }
        public BattleCharacterState state { get; private set; }
        public List<BattleStatus> statuses { get; private set; }

        public Transform animatorTransform => _animatorTransform;

        public bool isPerformingAction { get; private set; }
        public BattleCharacterAnimator characterAnimator { get; private set; }
        /// <summary>
        /// False while C_ExecuteResponse runs and true once its response animation has finished.
        /// </summary>
        public bool responded { get; private set; }
        public BattleCharacterController target { get; set;}

        
        /// <summary>
        /// Setting the value also rotates animatorTransform at once; AchieveDistance reapplies the
        /// stored value before moving.
        /// </summary>
        public Quaternion lookRotation
        {
            get => _lookRotation;
            set{
                _lookRotation = value;
                animatorTransform.rotation = _lookRotation;
            }
        }

        void Awake()
        {
            PreInit();
        }
        
        /// <summary>
        /// Called from Awake; it faces the animator along world +X and collects sibling and child
        /// components. Each call adds a new AudioController to the GameObject.
        /// </summary>
        public void PreInit()
        {
            lookRotation = Quaternion.LookRotation(Vector3.right);
            characterAnimator = GetComponent<BattleCharacterAnimator>();
            _view = GetComponent<CharacterView>();
            _particles = GetComponentInChildren<BattleCharacterParticles>();
            _audioController = gameObject.AddComponent<AudioController>();
            _characterAnimationMover = gameObject.GetComponentInChildren<BattleAnimationMover>();
        }

        #region Init
        void Start()
        {
            // C_Distance loops until BattleController reports battleEnded.
            StartCoroutine(C_Distance());
        }

        /// <summary>
        /// Resets health to the character's health value and empties statuses. Audio is cleared
        /// first, so the clips loaded for the character info and for each part add up without
        /// leftovers from a previous character.
        /// </summary>
        public void Init(BattleController controller, CharacterInfo characterInfo, Character character)
        {
            _controller = controller;
            _view.character = character;

            initialHealt = character.health.value;
            health = character.health.value;
            statuses = new List<BattleStatus>();
            
            _audioController.Clear();
            
            LoadSounds(characterInfo);
            
            foreach (var part in character.parts)
                LoadSounds(part.info);
        }

        private void LoadSounds(DBItem item)
        {
            // Items without a Sounds set add no clips.
            var sounds = DBUtils.Load<AudioSet>(item, "Sounds");
            if (sounds != null)
            {
                Debug.Log("Item has sounds:", item);
                _audioController.Add(sounds.clips);
            }
        }
        #endregion

        #region PlayAction
        /// <summary>
        /// isAction true puts this character in attacker mode; false queues the action as a
        /// response animation.
        /// </summary>
        public void PrepareForNextAction(BattleAction action, bool isAction)
        {
            _currentAction = action;
            
            if (isAction)
            {
                isPerformingAction = true;
                characterAnimator.SetNextAction(action);
            }
            else
            {
                isPerformingAction = false;
                characterAnimator.SetNextResponse(action);
            }
        }

        public void HideWeapon(BattleAnimationInfo animation)
        {
            HideOrShowArms(animation, BattleAnimationInfo.WeaponHide.Weapon, _weaponScaler, true);
            HideOrShowArms(animation, BattleAnimationInfo.WeaponHide.Offhand, _offhandScaler, true);
        }
        
        public void ShowWeapon(BattleAnimationInfo animation)
        {
            HideOrShowArms(animation, BattleAnimationInfo.WeaponHide.Weapon, _weaponScaler, false);
            HideOrShowArms(animation, BattleAnimationInfo.WeaponHide.Offhand, _offhandScaler, false);
        }

        /// <summary>
        /// The flag test needs every bit of hideFlag to be set in weaponHideFlags; with only the
        /// Weapon flag set, the offhand scaler is left alone.
        /// </summary>
        private void HideOrShowArms(BattleAnimationInfo animation, BattleAnimationInfo.WeaponHide hideFlag, TransformScaler scaler, bool hide)
        {
            if (scaler == null)
                return;
            
            var hideFlags = animation.weaponHideFlags;
            if ((hideFlags & hideFlag) == hideFlag)
            {
                if (hide)
                    scaler.Shrink();
                else
                    scaler.Grow();
            }
        }

        public Coroutine ExecuteAction(BattleAction action)
        {
            // ActionStartExecute is raised through the callback handed to the animator coroutine,
            // so the animator decides when it fires.
            return StartCoroutine(characterAnimator.ProcessAction(() => CommonUtils.SafeInvoke(ActionStartExecute, action)));
        }
        #endregion

        #region Attack
        public Coroutine ExecuteResponse(BattleAction action)
        {
            return StartCoroutine(C_ExecuteResponse(action));
        }
        
        /// <summary>
        /// Damage and hit effects apply at once, and the response animation runs alongside status
        /// application; responded turns true only after the animation coroutine finishes.
        /// </summary>
        IEnumerator C_ExecuteResponse(BattleAction action)
        {
            responded = false;
            
            ShowHit(action);
            var animationCoroutine = StartCoroutine(characterAnimator.PlayResponse());

            Knockback();
            
            if (action.statuses.Count > 0)
                CheckAndApplyStatuses(action);

            yield return animationCoroutine;
            
            responded = true;
        }

        /// <summary>
        /// Damage is signed and added to health, so hits carry negative values.
        /// responseDamagePercents splits one action over several hits: every hit before the last
        /// takes floor(damage × its percent), and the last takes the remainder so the total
        /// matches. Example: damage -8 with percents {0.25, 0.25, 0.5} gives -2, -2, then -8 - (-4)
        /// = -4.
        /// </summary>
        public void ShowHit(BattleAction action)
        { 
            var damage = action.damage.value;

            var percent = 1.0f;
            var hitCount = action.hitCount;
            var percents = action.info.animation.responseDamagePercents;
            // When percents is null or has no entry for this hitCount, the hit takes the full
            // damage.
            if (percents != null && percents.Length > hitCount)
            {
                percent = percents[action.hitCount];
                
                if (percents.Length -1 > action.hitCount)
                    damage = Mathf.FloorToInt(damage * percent);
                else
                {
                    var totalDamage = 0;
                    for (int i = 0; i < percents.Length -1; i++)
                    {
                        totalDamage += Mathf.FloorToInt(damage * percents[i]);
                    }

                    damage -= totalDamage;
                }
            }

            var health = this.health + damage;
            // Health stops at zero; nothing here caps it at initialHealt.
            this.health = health <= 0 ? 0 : health;
            
            BattleDigits.Show(action.damage, damage, _digitsPointGenerator.GetPoint());
            
            _particles.Hit(action.info, _effectsPointGenerator.GetPoint() );
        }

        public void CheckAndApplyStatuses(BattleAction action)
        {
            // A status applies to this side when its isPlayer matches whether this is player1, or
            // when its damage targets this side. A status whose mechanic is already held is not
            // duplicated; the held one keeps the larger remain. New ones are stored, shown as
            // particles and announced.
            bool amIPlayer = Singleton<BattleController>.instance.player1Controller == this;
            var iAm = Singleton<BattleController>.instance.player1Controller == this ? DamageTarget.Player : DamageTarget.Nemesis;
            var currentStatuses = action.statuses.Where(s => s.isPlayer == amIPlayer || (s.damage != null && s.damage.target == iAm));
            foreach (var actionStatus in currentStatuses)
            {
                var status = statuses.Find(s => s.info.mechanic == actionStatus.info.mechanic);
                if (status != null)
                {
                    status.remain = Mathf.Max(status.remain, actionStatus.remain);
                }
                else
                {
                    statuses.Add(actionStatus);
                    _particles.AddStatus(actionStatus.info);
                    CommonUtils.SafeInvoke(OnStatusApplied, actionStatus);
                }
            }
        }
        #endregion
        
        #region Statuses
        /// <summary>
        /// For each held status, the action is searched for one with the same mechanic and matching
        /// isPlayer side. A match that is not new applies its damage value, clamped between 0 and
        /// initialHealt. With health 95, initialHealt 100 and +10, the result is 100. A held status
        /// with no match is dropped.
        /// </summary>
        public void CheckAndProcessStatuses(BattleAction action)
        {
            var removedStatuses = new List<BattleStatus>();
            var isMyStatuses = Singleton<BattleController>.instance.player1Controller == this;

            for (int i = 0; i < statuses.Count; i++)
            {
                var status = statuses[i];
                // Statuses are matched by mechanic only, so at most one per mechanic is expected
                // in statuses.
                var actionStatus = action.statuses.Where(s => s.info.mechanic == status.info.mechanic && s.isPlayer == isMyStatuses).FirstOrDefault();
                if (actionStatus != null)
                {
                    if (!actionStatus.isNew)
                    {
                        var health = this.health + (actionStatus.damage != null ? actionStatus.damage.value : 0);

                        if (health <= 0)
                            this.health = 0;
                        else
                            this.health = health <= initialHealt ? health : initialHealt;

                        BattleDigits.Show(actionStatus.damage, _digitsPointGenerator.GetPoint());
                    }
                }
                else
                {
                    // Removal is deferred until after the loop so the list isn't changed while it
                    // is indexed.
                    removedStatuses.Add(status);
                    _particles.RemoveStatus(status.info);
                    CommonUtils.SafeInvoke(OnStatusRemoved, status);
                }
            }
            
            // Listeners run before removal, so removed statuses are still in the list when
            // OnStatusesProcessed fires.
            CommonUtils.SafeInvoke(OnStatusesProcessed);
            removedStatuses.ForEach(s => statuses.Remove(s));
        }

        #endregion

        public void Victory()
        {
            _particles.StopAllParticles();
            characterAnimator.PlayVictory();
        }

        public void Defeat()
        {
            // Health is forced to zero before OnDefeated so handlers see a defeated value.
            health = 0;
            CommonUtils.SafeInvoke(OnDefeated);
            _particles.StopAllParticles();
            characterAnimator.PlayDefeat();
        }

        #region Distance

        public void Knockback()
        {
        }
        
        /// <summary>
        /// Zeroes the animator's local z offset, blocks actions and sets the animator's forward
        /// flag. It then polls each frame until the target is within distance; the loop only
        /// measures and moves nothing itself. If already close enough, it restores Ready in the
        /// same frame.
        /// </summary>
        public IEnumerator AchieveDistance(Transform target, float distance, bool needForward)
        {   
            animatorTransform.rotation = _lookRotation;
            
            var localPos = animatorTransform.localPosition;
            localPos.z = 0f;
            animatorTransform.localPosition = localPos;
            
            state = BattleCharacterState.Convergencing;

            characterAnimator.CanAction(false);
            characterAnimator.NeedForward(needForward);

            var currentDistance = Vector3.Distance(target.position, animatorTransform.position);
            if (currentDistance > distance)
            {
                while (currentDistance > distance)
                {
                    currentDistance = Vector3.Distance(target.position, animatorTransform.position);
                    yield return new WaitForEndOfFrame();
                }
            }
            
            characterAnimator.CanAction(true);
            characterAnimator.NeedForward(false);
            
            state = BattleCharacterState.Ready;

        }
        
        IEnumerator C_Distance()
        {
            // The opponent is looked up once when the coroutine starts and reused on every frame.
            var opponent = Singleton<BattleController>.instance.GetOpponentFor(this);
            while (!Singleton<BattleController>.instance.battleEnded)
            {
                if (target != null)
                {
                    var targetPoint = target.animatorTransform;
                
                    // Position of the target's animator in this animator's local space; z is its
                    // distance straight ahead.
                    var myTargetPointPos = animatorTransform.InverseTransformPoint(targetPoint.position);
                    // Despite the variable name, this measures this object's own root position in
                    // the animator's local space, so a value below -4 means the animator has moved
                    // more than 4 units ahead of its root.
                    var targetMyPointPos = animatorTransform.InverseTransformPoint(transform.position);

                    bool overlap;
                
                    var opponentDistance = (opponent._characterAnimationMover.transform.position - _characterAnimationMover.transform.position);

                    float distance;
                    distance = opponentDistance.magnitude;
                    
                        // Any one condition asks the animator to back off: target closer than 1.7
                        // ahead, root left far behind, a blocked or stuck mover on either side, or
                        // movers nearer than 1.8 apart.
                        overlap = myTargetPointPos.z < 1.7f || targetMyPointPos.z < -4 ||
                                  _characterAnimationMover.isOpponentWalled || 
                                  _characterAnimationMover.isOpponentStuck ||
                                  opponent._characterAnimationMover.isStuck ||
                                  distance < 1.8f;

                    if (_characterAnimationMover.log)
                        Debug.LogError("Need back:" + overlap);

                    characterAnimator.NeedBack(overlap);
                    
                }
                else
                {
                    if (_characterAnimationMover.log)
                        Debug.LogError("target is null");

                    characterAnimator.NeedBack(false);
                }
                
                // The check runs once per frame, at the end of the frame.
                yield return new WaitForEndOfFrame();
            }

            // After the battle ends, the back-off request is cleared so the character does not
            // keep retreating.
            characterAnimator.NeedBack(false);
        }
        #endregion

        #region Fight

        public void OnHit()
        {
            _controller.OnHit();
        }

        internal void PrepareCast()
        {
            if (_particles != null)
                _particles.Prepare();
        }

        /// <summary>
        /// The battle commits the action first. A Defensive current action then heals by its damage
        /// value, capped at initialHealt but not floored at zero, shows digits and applies its
        /// statuses to this character. The heal runs only when a particles component was found.
        /// </summary>
        public void CommitCast()
        {
            Singleton<BattleController>.instance.CommitAction();
            
            if (_particles != null)
            {
                _particles.Commit();

                if (_currentAction != null && _currentAction.info.type == BattleValueType.Defensive)
                {
                    var health = this.health + _currentAction.damage.value;
                    this.health = health <= initialHealt ? health : initialHealt;
                    BattleDigits.Show(_currentAction.damage, _digitsPointGenerator.GetPoint());
                    CheckAndApplyStatuses(_currentAction);
                }
            }
        }
        #endregion

        /// <summary>
        /// Plays a clip registered under eventName from the sets loaded in Init.
        /// </summary>
        public void PlayAudio(string eventName, float volume)
        {
            _audioController.Play(eventName, volume);
        }
    }
}
