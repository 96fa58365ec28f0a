/*
 * Base for a visual effect driven by a normalized progress from 0 to 1. Play either snaps to the
 * end or runs the C_Play coroutine, which moves progress from where it stands toward the end in
 * the requested direction. Every change goes through SafeSetProgress, which stores the normalized
 * value and passes the curve-mapped value to the subclass's SetProgress. Initialize runs lazily
 * before the first change.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix
{
    public abstract class GUIEffect : MonoBehaviour
    {
        [SerializeField]
        private float _defaultTime = 0.250f;

        [SerializeField]
        private bool _useGameTime;

        /// <summary>
        /// Stored progress, where 0 is the start and 1 the end, whatever direction was played.
        /// </summary>
        private float _normalizedTime;

        [NonSerialized]
        private bool _initialized;

        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

        public float defaultTime
        {
            get { return _defaultTime; }
        }

        public float progress
        {
            get { return _normalizedTime; }
            set { SetProgress(true, value); }
        }

        public float timer
        {
            get { return _useGameTime ? Time.time : Time.unscaledTime; }
        }

        /// <summary>
        /// Initialize is retried on every call until it returns true once. Each failed attempt logs
        /// a warning and blocks the change.
        /// </summary>
        public bool CheckInitialization()
        {
            if (_initialized == false && Initialize() == false)
            {
                Debug.LogWarning("Not initialized");
                return false;
            }
            _initialized = true;
            return true;
        }

        private float GetProgressValue(float time)
        {
            return curve.Evaluate(time);
        }

        public Coroutine Play(bool forward)
        {
            return Play(forward, _defaultTime);
        }

        public Coroutine Play(bool forward, float time)
        {
            if (enabled == false)
            {
                Debug.LogWarning("Effect not enabled", this);
                return null;
            }

            if (CheckInitialization() == false)
                return null;

            // A running play is stopped, so the new play replaces it.
            this.StopCoroutine<EffectData>(C_Play);
            var data = new EffectData(forward, time);
            if (time <= 0)
            {
                SafeSetProgress(forward, 1);
                return null;
            }

            return this.StartCoroutine(C_Play, data);
        }

        IEnumerator C_Play(EffectData effectData)
        {
            var forward = effectData.forward;
            var time = effectData.time;

            // Progress is measured along the play direction, and a full run takes time seconds, so
            // a partial run takes proportionally less. Playing backward from stored progress 0.75
            // starts at 0.25, and with time 0.25 the remaining 0.75 finishes after about 0.19 s.
            var startPercent = forward == false ? 1 - _normalizedTime : _normalizedTime;
            var percent = startPercent;
            var startTime = timer;
            while (percent < 1)
            {
                percent = Mathf.Clamp01((timer - startTime) / time + startPercent);
                SafeSetProgress(forward, percent);
                yield return 0;
            }
            SafeSetProgress(forward, 1);
        }

        public void Stop()
        {
            this.StopCoroutine<EffectData>(C_Play);
        }

        public void SetProgress(bool forward, float percent)
        {
            if (CheckInitialization() == false)
                return;
            SafeSetProgress(forward, percent);
        }

        private void SafeSetProgress(bool forward, float percent)
        {
            // Backward percents are mirrored, so percent 0.3 played backward stores 0.7; the curve
            // then maps that value.
            _normalizedTime = Mathf.Clamp01(forward == false ? 1 - percent : percent);
            SetProgress(GetProgressValue(_normalizedTime));
        }

        protected abstract void SetProgress(float percent);

        protected virtual bool Initialize()
        {
            return true;
        }

        protected class EffectData
        {
            public readonly bool forward;
            public readonly float time;
            public EffectData(bool forward, float time)
            {
                this.forward = forward;
                this.time = time;
            }
        }
    }
}
