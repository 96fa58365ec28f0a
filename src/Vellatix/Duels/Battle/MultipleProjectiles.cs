/*
 * Launcher placed relative to the target like the falling variant, which spawns a timed sequence
 * of other projectiles and then destroys itself. Each launch clones its projectile prefab and
 * takes its position from a random point. It passes on the launch's callHit when the clone is a
 * falling projectile. It then runs the clone's public Setup with this launcher's action and
 * parent, so each clone reports its own hit.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
    public class MultipleProjectiles : ActionProjectile
    {
        /// <summary>
        /// One entry of the launch sequence. delay is measured from the previous launch, not from
        /// the start.
        /// </summary>
        [Serializable]
        public class ProjectileLaunch
        {
            public ActionProjectile projectile;
            public float delay;
            public bool callHit = true;
        }

        [SerializeField]
        private Vector3 _rotationOffset;
        [SerializeField]
        private ProjectileLaunch[] _launches;
        [SerializeField]
        private CharacterPunchEffectRange _pointRandomizer;

        protected override void Setup(Transform parent)
        {
            transform.parent = targetTransform;
            transform.ResetPRS();
            transform.localPosition = _positionOffset;
            transform.localScale = _scaleOffset;
            transform.localRotation = Quaternion.Euler(_rotationOffset);
            transform.parent = null;
            StartCoroutine("C_Launch");
        }

        private IEnumerator C_Launch()
        {
            foreach (var launch in _launches)
            {
                // Example: delays of 0.5, 0.5 and 1 fire the clones at 0.5 s, 1 s and 2 s.
                yield return new WaitForSeconds(launch.delay);
                var projectile = ObjectUtils.Clone(launch.projectile);
                if (projectile is FallingActionProjectile)
                {
                    (projectile as FallingActionProjectile).callHit = launch.callHit;
                }
                // The random point's offset from the launcher is flattened to the horizontal plane
                // and becomes the clone's _positionOffset.
                var point = _pointRandomizer.GetPoint();
                var projectilePosition = point - transform.position;
                projectilePosition.y = 0;
                projectile._positionOffset = projectilePosition;
                projectile._scaleOffset = Vector3.one;
                // Runs Init again for the clone, so it resolves owner and target itself, plays its
                // start clips and uses its own Setup override.
                projectile.Setup(action, parent);
            }
            Destroy(gameObject);
        }

        // the launched projectiles hit; the launcher destroys itself after its launches
        protected override IEnumerator C_Suicide()
        {
            yield break;
        }

        protected override void Update()
        {
        }
    }
}
