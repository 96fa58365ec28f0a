/*
 * Moves a spawned projectile from the attacking character toward its opponent and reports the hit
 * to BattleController. Setup must be called first. Init resolves owner and target from the
 * action's isPlayer flag and plays the start clips. The virtual Setup(Transform) then places the
 * object, and a 3-second C_Suicide timeout starts. Update steers toward the target each frame and
 * drives the Rigidbody. OnTriggerEnter on the target's collider reports OnHit and hands off to
 * C_Destroy, which waits for child particles to finish before destroying the object.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ActionProjectile : MonoBehaviour
    {
        [SerializeField]
        private float _speed;
        [SerializeField]
        private string _boneName;
        [SerializeField]
        public Vector3 _positionOffset;
        [SerializeField]
        private bool _continueMoveAfterHit;

        protected BattleCharacterController target;
        protected BattleCharacterController owner;
        protected Transform ownerTransform;
        protected Transform targetTransform;
        private Rigidbody _rigidbody;
        protected BattleAction action;
        protected Transform parent;
        private bool _hasHit;

        [SerializeField]
        private AudioClip[] _startClips;
        [SerializeField]
        private AudioClip[] _hitClips;

        [SerializeField]
        public Vector3 _scaleOffset = Vector3.one;        

        public void Setup(BattleAction action, Transform parent)
        {
            Init(action);
            this.parent = parent;
            Setup(parent);
            // The coroutine is started by name. A subclass that overrides C_Suicide with an
            // iterator that ends at once has no timeout.
            StartCoroutine("C_Suicide");
        }

        /// <summary>
        /// Fallback when nothing triggers within 3 seconds: the hit is still reported and the hit
        /// clips play at the camera before the object is destroyed.
        /// </summary>
        protected virtual IEnumerator C_Suicide()
        {
            yield return new WaitForSeconds(3);
            Singleton<BattleController>.instance.OnHit();
            SfxQueue.PlayClipAtPoint(_hitClips, Camera.main.transform.position);
            Destroy(gameObject);
        }

        private void Init(BattleAction action)
        {
            this.action = action;
            // isPlayer true means player1 attacks player2; false reverses both roles.
            target = action.isPlayer ? Singleton<BattleController>.instance.player2Controller : Singleton<BattleController>.instance.player1Controller;
            owner = action.isPlayer ? Singleton<BattleController>.instance.player1Controller : Singleton<BattleController>.instance.player2Controller;
            // The Animator children's transforms are kept for subclasses, which place themselves
            // relative to targetTransform.
            ownerTransform = owner.GetComponentInChildren<Animator>().transform;
            targetTransform = target.GetComponentInChildren<Animator>().transform;
            _rigidbody = GetComponent<Rigidbody>();

            SfxQueue.PlayClipAtPoint(_startClips, Camera.main.transform.position);
        }

        protected virtual void Setup(Transform parent)
        {
            var startBone = TransformUtils.GetChildByName(parent, _boneName);
            if (startBone != null)
            {
                transform.ResetPRS(startBone);
            }
            else
            {
                transform.ResetPRS(parent);
                transform.localPosition += new Vector3(0f, 1f, 0f);
            }
            transform.localPosition = _positionOffset;
            transform.localScale = _scaleOffset;

            // Detaching keeps the world pose. Z is then forced to the owner's z so the flight
            // stays in the owner's depth plane, and the projectile is turned to face the target.
            transform.parent = null;
            transform.localScale = Vector3.one;
            transform.position = new Vector3(transform.position.x, transform.position.y, owner.transform.position.z);
            transform.LookAt(target.transform);
        }

        protected virtual void Update()
        {
            if (target == null)
            {
                return;
            }
            // Once it has hit, the projectile stops turning and keeps its last heading.
            if (!_hasHit)
            {
                transform.LookAt(target.transform);
            }
            // Only yaw is kept, so the projectile never pitches or rolls toward the target's
            // pivot.
            transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
            if (_rigidbody == null)
            {
                return;
            }
            // Velocity is set again every frame, so _speed is the constant flight speed. After
            // C_Destroy removes the Rigidbody, the null check above ends movement.
            _rigidbody.velocity = transform.forward * _speed;
        }

        protected void OnTriggerEnter(Collider other)
        {
            var controller = other.GetComponentInParent<BattleCharacterController>();
            // Only the action's target counts, so the owner's own colliders are ignored. _hasHit
            // blocks repeat reports from further trigger entries.
            if (controller != null && controller == target && !_hasHit)
            {
                _hasHit = true;
                // Cancels the C_Suicide timeout so the hit cannot be reported a second time by the
                // timer.
                StopAllCoroutines();
                Singleton<BattleController>.instance.OnHit();
                SfxQueue.PlayClipAtPoint(_hitClips, Camera.main.transform.position);
                StartCoroutine(C_Destroy());
            }
        }

        private IEnumerator C_Destroy()
        {
            if (!_continueMoveAfterHit)
            {
                // Without _continueMoveAfterHit the Rigidbody is removed so the projectile stops.
                // Otherwise it keeps flying along its last heading.
                Destroy(_rigidbody);
            }
            var allParticles = GetComponentsInChildren<ParticleSystem>();
            // Stopping lets already emitted particles fade out. The loop waits one frame at a time
            // until none is playing, then destroys the object.
            allParticles.ForEach(p => p.Stop());
            while (allParticles.Any(p => p.isPlaying))
            {
                yield return 0;
            }
            Destroy(gameObject);
        }
    }
}
