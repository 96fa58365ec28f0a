/*
 * Maps an update phase to the matching Unity clock, frame delta and coroutine wait object, each in
 * scaled or unscaled time. A value outside the three phases yields 0 or null.
 */
using UnityEngine;

namespace Vellatix
{
    public enum UpdateMode
    {
        Update,
        LateUpdate,
        FixedUpdate
    }

    public static class UpdateModeUtils
    {
        public static float GetDeltaTime(this UpdateMode mode, bool unscaled)
        {
            switch (mode)
            {
                case UpdateMode.Update:
                case UpdateMode.LateUpdate: return unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                case UpdateMode.FixedUpdate: return unscaled ? Time.fixedUnscaledDeltaTime : Time.fixedDeltaTime;
            }
            return 0;
        }

        public static object SkipFrame(this UpdateMode mode)
        {
            switch (mode)
            {
                // Null resumes the coroutine on the next Update. LateUpdate waits for the end of
                // the frame, and FixedUpdate waits for the next physics step.
                case UpdateMode.Update: return null;
                case UpdateMode.LateUpdate: return new WaitForEndOfFrame();
                case UpdateMode.FixedUpdate: return new WaitForFixedUpdate();
            }
            return null;
        }

        public static float GetTimer(this UpdateMode mode, bool unscaled)
        {
            switch (mode)
            {
                case UpdateMode.Update:
                case UpdateMode.LateUpdate: return unscaled ? Time.unscaledTime : Time.time;
                case UpdateMode.FixedUpdate: return unscaled ? Time.fixedUnscaledTime : Time.fixedTime;
            }
            return 0;
        }
    }
}
