/*
 * Projectile variant that appears at an offset from the target's animated transform instead of
 * flying from the owner. Setup places it, plays its optional Animation and starts C_WaitAndDamage.
 * That coroutine plays particles and reports the hit after one delay, then destroys the object
 * after a second delay. Update is overridden empty, so no steering or Rigidbody velocity applies.
 */
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
    public class FallingActionProjectile : ActionProjectile
    {
        [SerializeField]
        public Vector3 rotationOffset;
        [SerializeField]
        private Animation _animation;

        [SerializeField]
        private float _delayBeforeDamage;
        [SerializeField]
        private float _delayBeforeDestroy;
        [SerializeField]
        private ParticleSystem _particles;

        /// <summary>
        /// MultipleProjectiles overwrites this per launch. When false, the effect plays but no hit
        /// is reported.
        /// </summary>
        public bool callHit = true;

        protected override void Setup(Transform parent)
        {
            // Parenting to the target first makes the offsets, scale and rotation relative to the
            // target. Detaching then keeps that world pose.
            transform.parent = targetTransform;
            transform.ResetPRS();
            transform.localPosition = _positionOffset;
            transform.localScale = _scaleOffset;
            transform.localRotation = Quaternion.Euler(rotationOffset);
            transform.parent = null;
            if (_animation != null)
            {
                _animation.Play();
            }
            StartCoroutine("C_WaitAndDamage");
        }

        private IEnumerator C_WaitAndDamage()
        {
            // The delays add up: with _delayBeforeDamage 0.5 and _delayBeforeDestroy 1, the hit
            // lands at 0.5 s and the object is gone at 1.5 s.
            yield return new WaitForSeconds(_delayBeforeDamage);
            if (_particles != null)
            {
                _particles.Play();
            }
            if (callHit)
            {
                Singleton<BattleController>.instance.OnHit();
            }
            yield return new WaitForSeconds(_delayBeforeDestroy);
            Destroy(gameObject);
        }

        // the falling projectile hits and destroys itself after its own delays
        protected override IEnumerator C_Suicide()
        {
            yield break;
        }

        protected override void Update()
        {
        }
    }
}
