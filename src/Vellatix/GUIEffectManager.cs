/*
 * Drives the GUIEffect found on the same GameObject with its own coroutine. Progress advances
 * along the chosen direction at a rate where a full run lasts time seconds, and finished is raised
 * when the end is reached. _playing marks a run in progress.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix
{
    public class GUIEffectManager : MonoBehaviour
    {
        private bool _playing;
        private GUIEffect _effect;

        public event Action finished;

        public GUIEffect effect { get { return _effect; } }
        public bool playing { get { return _playing; } }

        void Awake()
        {
            _effect = GetComponent<GUIEffect>();

            Init();
        }

        protected virtual void Init()
        {
        }

        public Coroutine PlayEffect(bool forward)
        {
            return PlayEffect(forward, _effect.defaultTime);
        }

        public Coroutine PlayEffect(bool forward, float time)
        {
            StopEffect();
            // Zero or negative time snaps to the end without starting a run or raising finished.
            if (time <= 0)
            {
                effect.SetProgress(forward, 1);
                return null;
            }
            return StartCoroutine(C_Play(forward, time));
        }

        protected IEnumerator C_Play(bool forward, float time)
        {
            _playing = true;

            // Stored progress is mirrored for backward runs, so the run continues from the current
            // position.
            var startPercent = _effect.progress;
            if (forward == false)
                startPercent = 1 - startPercent;
            var percent = startPercent;
            var startTime = _effect.timer;
            while (percent < 1)
            {
                percent = Mathf.Clamp01(((_effect.timer - startTime)) / time + startPercent);
                effect.SetProgress(forward, percent);
                yield return 0;
            }
            effect.SetProgress(forward, 1);

            _playing = false;
            finished.SafeInvoke();
        }

        public void StopEffect()
        {
            // When no run is marked, nothing is stopped.
            if (_playing)
            {
                StopAllCoroutines();
                _playing = false;
            }
        }
    }
}
