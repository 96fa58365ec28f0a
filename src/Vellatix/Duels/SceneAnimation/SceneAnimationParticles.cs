/*
 * Plays a particle system. When wait is set, the coroutine keeps running until the system stops,
 * so a queue holds its next step until then.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationParticles : SceneAnimationAbstract {
        [SerializeField]
        private ParticleSystem _particles;

        protected override IEnumerator Start () {

            // Only a system found here is stopped at start; one assigned in the inspector is left
            // as it is.
            if (_particles == null) {
                _particles = GetComponent<ParticleSystem>();
				if (_particles != null) {
					_particles.Stop ();
				}
            }

            yield return StartCoroutine(base.Start());
        }

        public override IEnumerator C_Play () {
			
			// Without particles the step ends at once.
			if (_particles == null) {
				yield break;
			}
			
            _particles.Play();

            if (wait) {
                while(_particles.isPlaying) {
                    yield return 0;
                }
            }
        }
    }
}
