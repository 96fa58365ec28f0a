/*
 * Plays a chest's legacy Animation clips with matching sounds: a creation clip on Start followed
 * by an idle clip, and an opening clip on request. Every clip goes through Play, which stops any
 * running playback coroutine before starting a new one. A later request therefore cancels the
 * earlier one, and the earlier completion callback never fires. C_Play waits until the animation
 * stops, then waits an extra delay, then runs the callback. Create and Open wrap the caller's
 * callback so the Created or Opened event fires right after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ChestAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animation _animation;
        [SerializeField]
        private AnimationClip _creatingAnimation;
        [SerializeField]
        private AudioClip _creatingClip;
        [SerializeField]
        private AnimationClip _idleAnimation;
        [SerializeField]
        private AnimationClip _openingAnimation;
        [SerializeField]
        private AudioClip _openingClip;
        [SerializeField]
        private float _afterCreateAnimationDelay;
        [SerializeField]
        private float _afterOpeningAnimationDelay;
        [SerializeField]
        private Vector3 _positionOffset;
        [SerializeField]
        private Vector3 _rotationOffset;

        private Coroutine _playCoroutine;

        public event Action Created;
        public event Action Opened;

        /// <summary>
        /// Clears the local transform via ResetPRS and applies the serialized local offsets, so it
        /// is meant to run after the chest is parented.
        /// </summary>
        public void Setup()
        {
            transform.ResetPRS();

            transform.localPosition = _positionOffset;
            transform.localRotation = Quaternion.Euler(_rotationOffset);
        }

        private void Start()
        {
            _animation.SetClipProgress(_creatingAnimation, 0);

            Create(() =>
            {
                // The idle clip has no sound and no delay. Open later interrupts it, because Play
                // stops the running coroutine.
                Play(_idleAnimation, null, 0, null);
            });
        }

        public void Play(AnimationClip clip, AudioClip sound, float additionalDelaySeconds, Action onComplete)
        {
            // A null clip completes at once and does not stop the current playback.
            if (clip == null)
            {
                onComplete.SafeInvoke();
                return;
            }

            if (_playCoroutine!= null)
            {
                StopCoroutine(_playCoroutine);
                _playCoroutine = null;
            }
            
            _playCoroutine = StartCoroutine(C_Play(clip, sound, additionalDelaySeconds, onComplete));
        }

        public void Create(Action onCreated)
        {
            Play(_creatingAnimation, _creatingClip, _afterCreateAnimationDelay, () =>
            {
                onCreated.SafeInvoke();
                Created.SafeInvoke();
            });
        }

        public void Open(Action onOpened)
        {
            Play(_openingAnimation, _openingClip, _afterOpeningAnimationDelay, () =>
            {
                onOpened.SafeInvoke();
                Opened.SafeInvoke();
            });
        }

        IEnumerator C_Play(AnimationClip clip, AudioClip sound, float additionalDelaySeconds, Action onComplete)
        {
            if (_animation == null || clip == null)
            {
                onComplete.SafeInvoke();
                yield break;
            }

            _animation.Stop();
            _animation.clip = clip;
            _animation.Stop();
            // Play with no argument plays the default clip, which is why the clip is assigned
            // first.
            _animation.Play();
            Sfx.PlayClipAtPoint(sound, this.transform.position);

            // Polls once per frame. A looping clip keeps isPlaying true, so its callback is never
            // reached.
            while (_animation.isPlaying)
            {
                yield return 0;
            }

            yield return new WaitForSeconds(additionalDelaySeconds);
            onComplete.SafeInvoke();
        }
    }
}
