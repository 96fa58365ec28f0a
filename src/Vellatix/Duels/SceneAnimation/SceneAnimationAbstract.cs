/*
 * Base for scene animations driven by coroutines: subclasses supply C_Play, Play restarts it, and
 * Stop halts both the coroutine and any subclass effect through StopAnimation. Start waits one
 * frame before marking the component inited, which SceneAnimationStarter polls before playing.
 */
using UnityEngine;
using System.Collections;

namespace Vellatix.Duels {
    public abstract class SceneAnimationAbstract : MonoBehaviour {

        public bool inited { get; protected set; }

        [SerializeField]
        protected bool wait;

        protected Coroutine playCoroutine;

        protected virtual IEnumerator Start () {

            yield return 0;

            inited = true;
        }

        public virtual void Play () {
            // Stopping first means a replay restarts from the beginning instead of running
            // alongside the earlier play.
            Stop();
            playCoroutine = StartCoroutine(C_Play());
        }

        IEnumerator C_PlayStarter () {
            if (wait) {
                yield return StartCoroutine (C_Play());
            }
            else {
                StartCoroutine (C_Play());
            }
        }

        public void Stop () {
            StopAnimation();
            if (playCoroutine != null)
            StopCoroutine(playCoroutine);
        }
        protected virtual void StopAnimation() {
            
        }
        public abstract IEnumerator C_Play ();
    }
}
