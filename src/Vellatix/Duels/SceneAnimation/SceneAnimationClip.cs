/*
 * Plays a legacy Animation component's default clip, starting at a fraction of its length that
 * GetProgress supplies and subclasses override. If no Animation is assigned, Start uses the one on
 * the same object, then stops it so nothing plays before Play is called.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public class SceneAnimationClip : SceneAnimationAbstract {
        [SerializeField]
        protected Animation animationPlayer;

        protected virtual float GetProgress () {
            return 0f;
        }
        protected virtual float GetSpeed () {
            return 1f;
        }

        protected override IEnumerator Start () {
			
			if (animationPlayer == null) {
				animationPlayer = GetComponent<Animation>();
			}
			
			if (animationPlayer == null) {
				// Without an Animation the base Start never runs, so inited stays false.
				yield break;
			}
			
			animationPlayer.Stop ();

            yield return StartCoroutine(base.Start());
        }

        public override IEnumerator C_Play () {

			animationPlayer.Play();
			SetProgress();
            
            yield return 0;
        }

        protected override void StopAnimation() {
            animationPlayer.Stop ();
        }
        
        private void SetProgress () {
            AnimationClip ac = animationPlayer.clip;
            string name = ac.name;
            AnimationState state = animationPlayer[name];
            // Progress is a fraction of the clip length. With GetProgress at 0.25 and a 4 second
            // clip, playback starts at 1 second.
            state.time = this.GetProgress () * ac.length;

            animationPlayer.Play (name);
        }
        private void SetSpeed () {
            AnimationClip ac = animationPlayer.clip;
            string name = ac.name;
            AnimationState state = animationPlayer[name];
            // Speed scales the playback rate, so GetSpeed returning 0.5 plays the clip at half
            // speed.
            state.speed = this.GetSpeed ();

            animationPlayer.Play (name);
        }
    }
}
