/*
 * Plays the GUIEffect on the same GameObject in one of several modes. PlayWithDirection stops
 * whatever is running, then starts a single run, a loop or ping-pong wrapper around PlayEffect, or
 * a global loop whose progress comes straight from the clock. The clock and frame pacing follow
 * useRealtime, useTimeScale and updateMode. _playing marks a C_Play or global run, and finished is
 * raised each time C_Play reaches its end, including every pass of a loop or ping-pong.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix
{
    public class GUIEffectPlayer : MonoBehaviour
    {
        public PlayMode playMode = PlayMode.Once;

        public UpdateMode updateMode;

        public bool useRealtime;

        public bool useTimeScale;

        private GUIEffect _effect;

        private bool _initialized;

        private bool _playing;

        public event Action finished;

        private void CheckInitialization()
        {
            if (_initialized) return;

            _effect = GetComponent<GUIEffect>();

            _initialized = true;
        }

        IEnumerator C_PingPong(bool forward)
        {
            while (true)
            {
                yield return PlayEffect(forward);
                yield return PlayEffect(!forward);
            }
        }

        IEnumerator C_Loop(bool forward)
        {
            while (true)
            {
                yield return PlayEffect(forward);
                // Resets to the start of the direction played, meaning progress 0 when forward and
                // 1 when backward, so each pass runs in full.
                _effect.SetProgress(forward, 0);
            }
        }

        public void PlayWithDirection(bool forward)
        {
            CheckInitialization();
            StopEffect();
            // Unity cannot start coroutines on an inactive GameObject, so nothing is played in
            // that case.
            if (gameObject.activeInHierarchy == false)
                return;
            switch (playMode)
            {
                case PlayMode.Once:
                    PlayEffect(forward);
                    break;
                case PlayMode.Loop:
                    StartCoroutine(C_Loop(forward));
                    break;
                case PlayMode.PingPong:
                    StartCoroutine(C_PingPong(forward));
                    break;
                case PlayMode.LoopGlobal:
                    // Global modes ignore the current progress and use defaultTime as the period
                    // length.
                    StartCoroutine(C_PlayGlobal(forward, false, _effect, _effect.defaultTime));
                    break;
                case PlayMode.PingPongGlobal:
                    StartCoroutine(C_PlayGlobal(forward, true, _effect, _effect.defaultTime));
                    break;
                default:
                    Debug.LogWarning("Unknown play mode: " + playMode);
                    break;
            }
        }

        private void InternalStop()
        {
            if (_playing)
            {
                StopAllCoroutines();
                _playing = false;
            }
        }

        public Coroutine PlayEffect(bool forward)
        {
            CheckInitialization();
            return PlayEffect(forward, _effect.defaultTime);
        }

        public Coroutine PlayEffect(bool forward, float time)
        {
            CheckInitialization();
            // Because StopAllCoroutines is used, a call from outside while a loop is running ends
            // the loop wrapper too.
            InternalStop();
            if (time <= 0)
            {
                _effect.SetProgress(forward, 1);
                return null;
            }
            return StartCoroutine(C_Play(forward, _effect, time));
        }

        private float GetTimer()
        {
            // useRealtime takes precedence over updateMode. Otherwise, useTimeScale set to false
            // selects the unscaled clock of the chosen update phase.
            return useRealtime ? Time.realtimeSinceStartup : updateMode.GetTimer(!useTimeScale);
        }

        protected IEnumerator C_Play(bool forward, GUIEffect effect, float length)
        {
            _playing = true;

            float startTime = GetTimer();
            var startEffectTime = effect.progress;
            if (forward == false)
                startEffectTime = 1 - startEffectTime;
            var effectTime = startEffectTime;
            while (effectTime < 1)
            {
                var currentTime = GetTimer();
                var deltaTime = currentTime - startTime;
                effectTime = Mathf.Clamp01(deltaTime / length + startEffectTime);
                effect.SetProgress(forward, effectTime);
                // Waits for the next Update, the end of the frame or the next fixed step,
                // following updateMode.
                yield return updateMode.SkipFrame();
            }
            effect.SetProgress(forward, 1);

            _playing = false;
            finished.SafeInvoke();
        }

        private IEnumerator C_PlayGlobal(bool forward, bool pingPong, GUIEffect effect, float length)
        {
            _playing = true;
            while (true)
            {
                var effectTime = GetGlobalEffectTime(pingPong, length);
                effect.SetProgress(forward, effectTime);
                yield return updateMode.SkipFrame();
            }
        }

        private float GetGlobalEffectTime(bool pingPong, float length)
        {
            float time = GetTimer();
            if (pingPong == false)
                return Mathf.Repeat(time, length) / length;
            // Ping-pong folds a double-length period into a triangle wave. With length 0.25, time
            // 1.1 gives 0.1 of 0.5, scaled to 0.4, so the result is 0.4. Time 1.4 gives 0.4 of
            // 0.5, scaled to 1.6, so the result is 1 - 0.6 = 0.4 on the way back.
            float doubleLength = length * 2;
            float result = Mathf.Repeat(time, doubleLength);
            return 1 - Mathf.Abs(1 - ((result / doubleLength) * 2));
        }

        public void PlayEffect()
        {
            PlayWithDirection(true);
        }

        public void PlayEffectInverse()
        {
            PlayWithDirection(false);
        }

        public void StopEffect()
        {
            // StopAllCoroutines also ends the loop and ping-pong wrappers, which do not set
            // _playing, before InternalStop clears the flag.
            StopAllCoroutines();
            InternalStop();
        }

        public void SetEffectToStart()
        {
            CheckInitialization();
            _effect.SetProgress(true, 0);
        }

        public void SetEffectToEnd()
        {
            CheckInitialization();
            _effect.SetProgress(true, 1);
        }

        public void ResetEffect()
        {
            StopEffect();
            SetEffectToStart();
        }

        public void RestartEffect()
        {
            ResetEffect();
            PlayEffect();
        }

        void OnDisable()
        {
            StopEffect();
        }

        /// <summary>
        /// Zero is not a member, so a default value reaches the warning branch in
        /// PlayWithDirection.
        /// </summary>
        public enum PlayMode
        {
            Once = 1,
            Loop = 2,
            PingPong = 3,
            LoopGlobal = 4,
            PingPongGlobal = 5
        }
    }
}
