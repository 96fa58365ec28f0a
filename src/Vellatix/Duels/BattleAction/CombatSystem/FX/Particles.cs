/*
 * Plays a group of particle systems after an optional delay, then stops them and usually destroys
 * the object. C_Play hides _gameObjectsToDisable during the delay and then starts each system in
 * turn. C_StopParticles waits for _started before its timed stop, so a stop does not cut into an
 * unfinished play. The object is also stopped and destroyed when BattleController raises
 * OnBattleFinished.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;


namespace Vellatix.Duels {

    public class Particles : MonoBehaviour {
	
		[SerializeField] ParticleSystem[] _particles;
		[SerializeField] GameObject[] _gameObjectsToDisable;
		public float delay;
	    public float delayBeforeDeath;
		public bool _started = true;

		public ParticleSystem[] particles
		{
			// When the serialized array is empty or unset, it is filled from the child particle
			// systems on first access.
			get
			{
				if (_particles == null || _particles.Length == 0) {
					_particles = GetComponentsInChildren<ParticleSystem>();
				}
				return _particles;
			}
		}

        void OnEnable()
        {
            BattleController.OnBattleFinished += BattleController_OnBattleFinished;
        }

        void OnDisable()
        {
            BattleController.OnBattleFinished -= BattleController_OnBattleFinished;
        }

        void BattleController_OnBattleFinished(BaseBattle obj)
        {
			StopParticles();
        }

		public void Play () {
			if (delay > 0) {
            	 // stop because we do not want incomplete particles in first frames of scene
            	 StopParticles(false);
			}
			StartCoroutine(C_Play());
		}

		IEnumerator C_Play() {
			_started = false;
			EnableGameObjects(false);
			yield return new WaitForSeconds(delay);
			EnableGameObjects(true);
			float particlesDelayed = 0;
			// The waits add up: with start delays of 0.5 and 1.0, the second system starts 1.5
			// seconds after the objects are re-enabled.
			foreach (var p in particles) {
				var main = p.main;
				if (main.startDelay.constant > 0) {
					particlesDelayed += p.main.startDelay.constant;
					// delay play
					yield return new WaitForSeconds(p.main.startDelay.constant);
				}
				if (!p.isPlaying){
					p.Play();
				}
			}
			_started = true;
		}

		public void StopParticles() {
			StopParticles(true);
		}

		public void StopParticles(bool delete) {
			StartCoroutine(C_StopParticles(delete));
		}
        
		public IEnumerator C_StopParticles(bool delete) {
			while (!_started) {
				yield return 0;
			}
			// Each system's full delay is waited in turn, so the total wait is the sum over all
			// systems.
			foreach (var p in particles) {
				yield return new WaitForSeconds(GetFullDelaySeconds(p));
			}
			// additional delay before removal
			yield return new WaitForSeconds(delayBeforeDeath);
			yield return 0;
			yield return 0;
			yield return 0;
			particles.ForEach(p => p.Stop());
			var stillPlaying = true;
			// Stop lets particles already alive finish, so this loop checks once per frame until
			// none is still playing.
			while (particles.Count() > 0 && stillPlaying) {
				stillPlaying = particles.Any(p => p.isPlaying);
				yield return 0;
			}
			if (delete) {
				Destroy(gameObject);
			}
		}

		public bool isPlaying
		{
			get { return particles.SelectNotNull().Any(p => p != null && p.isPlaying); }
		}

		/// <summary>
		/// Adds the start delays of every ancestor particle system to this system's own delay.
		/// GetComponentsInParent also returns the system itself, so it is filtered out. For
		/// example, 0.2 under a parent with 0.3 gives 0.5.
		/// </summary>
		float GetFullDelaySeconds(ParticleSystem p) {
			var delay = p.main.startDelay.constant;
			var allParents = p.gameObject.GetComponentsInParent<ParticleSystem>().Where(parent => parent.gameObject != p.gameObject);
			allParents.ForEach(parent =>
			{
				delay += parent.main.startDelay.constant;
			});
			return delay;
		}
		
		void EnableGameObjects(bool enable) {
			if (_gameObjectsToDisable == null) return;
			_gameObjectsToDisable.ForEach(go => go.SetActive(enable));
		}
	}
}
