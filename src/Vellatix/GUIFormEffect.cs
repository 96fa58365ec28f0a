/*
 * Drives the GUIEffect on the same object for a form's show and hide. Animated calls return the
 * effect's coroutine to wait on; the immediate ones set full progress in one step. Awake must have
 * run before any call.
 */
using UnityEngine;

namespace Vellatix
{
    public class GUIFormEffect : MonoBehaviour
    {
        private GUIEffect _effect;

        void Awake()
        {
            _effect = GetComponent<GUIEffect>();
        }

        public Coroutine Show()
        {
            return _effect.Play(true);
        }

        public Coroutine Hide()
        {
            return _effect.Play(false);
        }

        public void ShowImmediate()
        {
            _effect.SetProgress(true, 1);
        }

        public void HideImmediate()
        {
            _effect.SetProgress(false, 1);
        }
    }
}
