/*
 * Drives the particle effects around one battle character's action animations. It subscribes to
 * its parent animator's events: a new action selects that action's particle set and projectile,
 * and animation start, Prepare, Commit and animation end each run C_CheckAndStart for the matching
 * point. That run stops slots not tagged for the point and spawns the new ones. Start waits until
 * both fighters have characters, then caches animation particles and hit effects that OnNextAction
 * and Hit read. Status effects keep their own emitters, added and removed apart from the action
 * flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Vellatix.Duels
{
    public class BattleCharacterParticles : MonoBehaviour
    {
        /// <summary>
        /// Projectile template loaded for the current action in OnNextAction; Commit clones it, and
        /// null means no projectile is fired.
        /// </summary>
        private ActionProjectile _projectileSrc;
        
        /// <summary>
        /// Phases of an action animation; C_CheckAndStart keeps a running slot only while the
        /// slot's points include the phase being entered.
        /// </summary>
        public enum AnimationPoint
        {
            Start = 0,
            Prepare = 1,
            Commit = 2,
            End = 3
        }

        private BattleCharacterAnimator _animator;
        /// <summary>
        /// Per-action particle sets filled by RefreshParticles; OnNextAction looks the current
        /// action up here.
        /// </summary>
        private Dictionary<BattleActionInfo, AnimationParticlesInfo> _animationsAndParticles;
        private Dictionary<BattleActionInfo, WeaponFXv3DamageType> _animationsAndWeaponParticles;
        /// <summary>
        /// Particle set of the action now playing, or null when none was registered for it.
        /// </summary>
        private AnimationParticlesInfo _currentAnimationParticles;
        /// <summary>
        /// Running emitter groups, each tagged with the animation points during which it stays
        /// alive.
        /// </summary>
        private List<AnimationSlot> _currentParticles;
        /// <summary>
        /// True when this character sits under the second player's controller; passed to each
        /// particle point's Setup in C_CheckAndStart.
        /// </summary>
        public bool isMirrored => GetComponentInParent<BattleCharacterController>() == Singleton<BattleController>.instance.player2Controller;

        /// <summary>
        /// Count of C_CheckAndStart runs in progress; a new run polls each frame until it is zero,
        /// so phase changes are handled one after another.
        /// </summary>
        private int _checkCoroutineCounter;
        private BattleAction _currentAction;

        /// <summary>
        /// Finds the animator in the parents once and subscribes to its events; without one,
        /// animation events never start particles.
        /// </summary>
        private void OnEnable()
        {
            if (_animator == null) _animator = GetComponentInParent<BattleCharacterAnimator>();
            if (_animator == null) return;
            _animator.OnNextAction += OnNextAction;
            _animator.OnAnimationStarted += _animator_OnAnimationStarted;
            _animator.OnAnimationEnds += _animator_OnAnimationEnds;
        }

        /// <summary>
        /// Unsubscribes the same handlers, so re-enabling does not leave them subscribed twice.
        /// </summary>
        private void OnDisable()
        {
            if (_animator == null) return;
            _animator.OnNextAction -= OnNextAction;
            _animator.OnAnimationStarted -= _animator_OnAnimationStarted;
            _animator.OnAnimationEnds -= _animator_OnAnimationEnds;
        }

        /// <summary>
        /// Emitters spawned per active status, keyed by status so a repeated AddStatus creates
        /// nothing new.
        /// </summary>
        private Dictionary<StatusInfo, Particles[]> _statusParticles;
        private CharacterPartInfo _currentWeaponInfo;
        private WeaponFXv3 _weaponEmittersInfo;
        private Transform _weaponTransform;
        /// <summary>
        /// Weapon emitters created per damage type on first use and reused by later actions of that
        /// type.
        /// </summary>
        private Dictionary<DamageType, Particles[]> _actionParticles;
        /// <summary>
        /// Damage-type emitters currently in use; C_StopActionParticles deactivates them instead of
        /// destroying them.
        /// </summary>
        private Particles[] _currentActionParticles;
        
        /// <summary>
        /// Polls each frame until the animator's controller has a character, then finds the weapon
        /// part by the default weapon type and loads its FX renderer. It then loads particle sets
        /// for the actions in use and, once the opponent also has a character, caches hit effects
        /// for both fighters' actions.
        /// </summary>
        private IEnumerator Start()
        {
            while (_animator == null || _animator.GetComponent<BattleCharacterController>() == null || _animator.GetComponent<BattleCharacterController>().character == null) yield return 0;
            _statusParticles = new Dictionary<StatusInfo, Particles[]>();
            if (_animationsAndParticles == null) _animationsAndParticles = new Dictionary<BattleActionInfo, AnimationParticlesInfo>();
            if (_currentParticles == null) _currentParticles = new List<AnimationSlot>();
            _currentWeaponInfo = GetComponentInParent<CharacterView>().character.parts.Select(p => p.info).Where(p => p.type == GameDefaults.instance.weaponType).FirstOrDefault();
            _weaponEmittersInfo = _currentWeaponInfo.LoadFXRender();
            _actionParticles = new Dictionary<DamageType, Particles[]>();
            BattleCharacterController controller = _animator.GetComponent<BattleCharacterController>();
            RefreshParticles(controller.character.actionsInUse.ToDictionary(a => a.info, a => DBUtils.Load<AnimationParticlesInfo>(a.info, "Particles")));
            // The opponent is whichever of the two player controllers is not this one.
            BattleCharacterController opponent = Singleton<BattleController>.instance.player1Controller == controller ? Singleton<BattleController>.instance.player2Controller : Singleton<BattleController>.instance.player1Controller;
            while (controller.character == null || opponent.character == null) yield return 0;
            RefreshHitParticles(controller.character.actionsInUse.Select(a => a.info).ToArray());
            RefreshHitParticles(opponent.character.actionsInUse.Select(a => a.info).ToArray());
        }

        /// <summary>
        /// Hit effects keyed by damage type, the fallback when an action has no effect of its own.
        /// </summary>
        private Dictionary<DamageType, HitParticlesInfo> _cachedParticles;
        /// <summary>
        /// Hit effects loaded for specific actions; Hit checks these first.
        /// </summary>
        private Dictionary<BattleActionInfo, HitParticlesInfo> _cachedParticlesByActions;

        /// <summary>
        /// Merges new per-action particle sets into the lookup; entries whose set is null are
        /// skipped, so an existing set for that action is kept.
        /// </summary>
        public void RefreshParticles(Dictionary<BattleActionInfo, AnimationParticlesInfo> newParticles)
        {
            if (newParticles == null)
                Debug.LogError("Error new particles");
            if (_animationsAndParticles == null) _animationsAndParticles = new Dictionary<BattleActionInfo, AnimationParticlesInfo>();
            newParticles.ForEach(kvp =>
            {
                if (kvp.Value != null)
                    _animationsAndParticles.AddOrSet(kvp.Key, kvp.Value);
            });
        }
        
        /// <summary>
        /// Loads hit effects twice: per damage type through the first matching DamageTypeInfo, and
        /// per action. Null results are not stored, so earlier entries survive; a repeated damage
        /// type just reloads the same key.
        /// </summary>
        public void RefreshHitParticles(BattleActionInfo[] battleActions)
        {
            if (_cachedParticles == null) _cachedParticles = new Dictionary<DamageType, HitParticlesInfo>();
            battleActions.Select(a => a.damageType).ForEach(d =>
            {
                HitParticlesInfo particles = DBUtils.Load<HitParticlesInfo>(DB.GetItems<DamageTypeInfo>().Where(i => i.damageType == d).FirstOrDefault(), "Hit");
                if (particles != null)
                    _cachedParticles.AddOrSet(d, particles);
            });
            
            
            if (_cachedParticlesByActions == null) _cachedParticlesByActions = new Dictionary<BattleActionInfo, HitParticlesInfo>();
            battleActions.ForEach(a =>
            {
                HitParticlesInfo particles = DBUtils.Load<HitParticlesInfo>(a, "Hit");
                if (particles != null)
                    _cachedParticlesByActions.AddOrSet(a, particles);
            });
        }

        /// <summary>
        /// Remembers the new action, selects its particle set or null, and loads its projectile,
        /// which may be null.
        /// </summary>
        public void OnNextAction(BattleAction action)
        {
            _currentAction = action;
            if (_animationsAndParticles.ContainsKey(action.info))
                _currentAnimationParticles = _animationsAndParticles[action.info];
            else
                _currentAnimationParticles = null;
            _projectileSrc = DBUtils.Load<ActionProjectile>(action.info, "Projectile");
        }

        private void _animator_OnAnimationStarted(AnimationClip clip)
        {
            StartCoroutine(C_CheckAndStart(AnimationPoint.Start));
        }
        
        /// <summary>
        /// Spawns one hit effect at the position, choosing the action's own effect, else the one
        /// for its damage type, else the game default.
        /// </summary>
        public void Hit(BattleActionInfo action, Vector3 positionToEmit)
        {
            if (_cachedParticlesByActions.ContainsKey(action))
                _cachedParticlesByActions[action].CreateParticles().transform.position = positionToEmit;
            else
            if (_cachedParticles.ContainsKey(action.damageType))
                _cachedParticles[action.damageType].CreateParticles().transform.position = positionToEmit;
            else
                GameDefaults.instance.defaultHitEffect.CreateParticles().transform.position = positionToEmit;
        }

        public void Prepare()
        {
            StartCoroutine(C_CheckAndStart(AnimationPoint.Prepare));   
        }
        
        /// <summary>
        /// Enters the Commit phase and, when the action has a projectile, fires a clone set up with
        /// the action and this transform.
        /// </summary>
        public void Commit()
        {
            StartCoroutine(C_CheckAndStart(AnimationPoint.Commit));
            if (_projectileSrc != null)
            {
                ActionProjectile instance = ObjectUtils.Clone(_projectileSrc);
                instance.Setup(_currentAction, this.transform);
            }
        }

        /// <summary>
        /// Looks for particles on the status, then on its mechanic; if neither has any, an error is
        /// logged. Found points are set up on this transform and the child Animator's transform and
        /// stored once per status.
        /// </summary>
        public void AddStatus(StatusInfo status)
        {
            ParticlesInfo statusParticlesInfo = DBUtils.Load<ParticlesInfo>(status, "Particles");
            if (statusParticlesInfo == null)
                statusParticlesInfo = DBUtils.Load<ParticlesInfo>(status.mechanic, "Particles");
            if (statusParticlesInfo != null)
            {
                if (!_statusParticles.ContainsKey(status))
                {
                    List<Particles> newParticles = new List<Particles>();
                    statusParticlesInfo.particlesPoints.ForEach(point =>
                    {
                        newParticles.Add(point.Setup(this.transform, GetComponentInChildren<Animator>().transform));
                    });
                    _statusParticles.Add(status, newParticles.ToArray());
                }   
            }
            else
            {
                Debug.LogError($"Particles for status {status.name} not found", status);
            }
        }

        /// <summary>
        /// Stops the status's emitters and forgets them; an unknown status is ignored.
        /// </summary>
        public void RemoveStatus(StatusInfo status)
        {
            if (_statusParticles.ContainsKey(status))
            {
                _statusParticles[status].ForEach(p =>
                {
                    p.StopParticles();
                });
                _statusParticles.Remove(status);
            }
        }

        /// <summary>
        /// Fades the damage-type emitters and runs the End phase; its coroutine is handed to
        /// C_StopAllEmitters so slot emitters are torn down only after End has run.
        /// </summary>
        private void _animator_OnAnimationEnds(AnimationClip obj)
        {
            StartCoroutine(C_StopActionParticles());
            StartCoroutine(C_StopAllEmitters(StartCoroutine(C_CheckAndStart(AnimationPoint.End))));
        }

        /// <summary>
        /// Reuses the animation-end path; the clip argument is unused there.
        /// </summary>
        public void StopAllParticles()
        {
            _animator_OnAnimationEnds(null);
        }

        /// <summary>
        /// Moves the particle state to one animation point. After waiting for other runs it finds
        /// the weapon transform once, as the first child of the right-hand dummy. It then stops
        /// slots excluding this point and spawns this point's body and weapon sets. For actions
        /// without weapon points, the Start phase also plays or creates the damage-type emitters.
        /// </summary>
        private IEnumerator C_CheckAndStart(AnimationPoint point)
        {
            while (_checkCoroutineCounter > 0) yield return 0;
            if (_weaponTransform == null)
            {
                _weaponTransform = TransformUtils.GetChildren(TransformUtils.GetChildByName(this.transform, ("Dummy_Hand_Right"))).FirstOrDefault();
            }

            _checkCoroutineCounter++;
            // Example: a slot tagged Start and Prepare survives entering Prepare but is stopped on
            // Commit.
            Particles[][] toStop = _currentParticles.Where(p => !p.points.Contains(point)).Select(p => p.particles).SelectNotNull().Where(p => p.SelectNotNull().Count() > 0).ToArray();
            toStop.ForEach(particles => particles.ForEach(p =>
            {
                if (p != null)
                    p.StopParticles();
            }));

            // Slots with no non-null emitter left are dropped.
            _currentParticles = _currentParticles.Where(slot => slot.particles.SelectNotNull().Count() > 0).ToList();
            if (_currentAnimationParticles != null)
            {
                _currentAnimationParticles.GetByAnimationPoint(point).ForEach(particles =>
                {
                    // A null entry is logged and skipped; the other entries still spawn.
                    if (particles == null)
                    {
                        Debug.LogError($"Particles for step {point} for action {_currentAction.info} not assigned",
                            _currentAnimationParticles);
                        return;
                    }
                    List<Particles> particlesEmitters = new List<Particles>();
                    particles.particlesPoints.ForEach(p => { particlesEmitters.Add(p.Setup(_animator.transform, GetComponentInChildren<Animator>().transform, isMirrored)); });
                    // The new slot is tagged with every point the action's set lists, not only the
                    // current one, so it survives each phase that set names.
                    _currentParticles.Add(new AnimationSlot()
                        {points = _currentAnimationParticles.points.Select(p => p.animationPoint).ToArray(), particles = particlesEmitters.ToArray()});
                    // Plays every slot not already playing, including older slots that were kept.
                    _currentParticles.ForEach(slot =>
                    {
                        slot.particles.ForEach(p =>
                        {
                            if (p != null && !p.isPlaying)
                                p.Play();
                        });
                    });
                });
                // Weapon particles need the weapon's FX renderer; without it only body particles
                // spawn.
                if (_weaponEmittersInfo != null )
                {
                    _currentAnimationParticles.GetWeaponParticlesByAnimationPoint(point).ForEach(damageParticles =>
                    {
                        List<Particles> particlesEmitters = new List<Particles>();
                        _weaponEmittersInfo.Setup(damageParticles, _weaponTransform).ForEach(t =>
                        {
                            // Reuses a Particles component already on the emitter, otherwise adds
                            // one.
                            Particles particle = t.gameObject.GetComponent<Particles>();
                            if (particle == null)
                                particle = t.gameObject.AddComponent<Particles>();
                            particlesEmitters.Add(particle);
                        });
                        _currentParticles.Add(new AnimationSlot()
                            {points = _currentAnimationParticles.points.Select(p => p.animationPoint).ToArray(), particles = particlesEmitters.ToArray()});
                        _currentParticles.ForEach(slot =>
                        {
                            slot.particles.ForEach(p =>
                            {
                                if (p != null && !p.isPlaying)
                                    p.Play();
                            });
                        });
                    });
                }
            }

            // Damage-type emitters are used only for actions whose set has no weapon points.
            if (_currentAnimationParticles == null || _currentAnimationParticles.weaponPoints == null ||
                _currentAnimationParticles.weaponPoints.Length == 0)
            {
                if (point == AnimationPoint.Start)
                {
                    // Cached emitters for this damage type are reactivated and replayed instead of
                    // being created again.
                    if (_actionParticles.ContainsKey(_currentAction.info.damageType))
                    {
                        _currentActionParticles = _actionParticles[_currentAction.info.damageType];
                        _currentActionParticles.ForEach(p =>
                        {
                            p.gameObject.SetActive(true);
                            p.Play();
                        });
                    }
                    else
                    {
                        if (_weaponEmittersInfo != null)
                        {
                            List<Particles> particlesList = new List<Particles>();
                            _weaponEmittersInfo.Setup(_currentAction.info.damageType, _weaponTransform).ForEach(t => { particlesList.Add(t.gameObject.AddComponent<Particles>()); });
                            _currentActionParticles = particlesList.ToArray();
                            // A copy of the new emitters is cached by damage type for later
                            // actions.
                            _actionParticles.Add(_currentAction.info.damageType, _currentActionParticles.ToArray());
                        }
                    }
                }
            }
            // Released last so a waiting run can proceed.
            _checkCoroutineCounter--;
        }

        /// <summary>
        /// Waits for the given coroutine, stops every slot's emitters, waits until none is playing,
        /// then destroys their GameObjects. Slots are captured before the wait, so slots added
        /// later are left alone.
        /// </summary>
        private IEnumerator C_StopAllEmitters(Coroutine prev)
        {
            yield return prev;
            Particles[][] toStop = _currentParticles.Select(p => p.particles).ToArray();
            toStop.ForEach(particles => particles.ForEach(p =>
            {
                if (p != null)
                    p.StopParticles();
            }));
            
            while (toStop.Any(particles => particles.Any(p => p != null && p.isPlaying)))
            {
                yield return 0;
            }
            
            toStop.ForEach(particles => particles.ForEach(p =>
            {
                if (p != null)
                    Destroy(p.gameObject);
            }));
        }

        /// <summary>
        /// Stops the damage-type emitters, waits until none is playing, then deactivates them,
        /// because the same objects stay cached in _actionParticles for reuse, and clears the
        /// reference.
        /// </summary>
        private IEnumerator C_StopActionParticles()
        {
            if (_currentActionParticles == null || _currentActionParticles.Length == 0) yield break;
            _currentActionParticles.ForEach(p => p.StopParticles(false));
            while (_currentActionParticles != null && _currentActionParticles.SelectNotNull().Any(p => p.isPlaying))
            {
                yield return 0;
            }
            if (_currentActionParticles != null)
                _currentActionParticles.ForEach(p => { if (p != null && p.gameObject != null) p.gameObject.SetActive(false); });
            _currentActionParticles = null;
        }

        /// <summary>
        /// One group of emitters spawned together, with the animation points during which it is
        /// kept.
        /// </summary>
        private class AnimationSlot
        {
            public AnimationPoint[] points;
            public Particles[] particles;
        }
    }
}
