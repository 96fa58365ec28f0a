/*
 * Clip animation whose start point and speed can each be randomised by an inspector flag, with
 * either value drawn from 0 to 1.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class SceneAnimationClipRandomStart : SceneAnimationClip {
        [SerializeField]
        private bool _randomizeProgress, _randomizeSpeed;

        protected override float GetProgress () {

            if (this._randomizeProgress) {
                // Any point of the clip, with both ends included for float Random.Range.
                return Random.Range (0f, 1f);
            }

            return 0f;
        }
        protected override float GetSpeed () {
            if (this._randomizeSpeed) {
                return Random.Range (0f, 1f);
            }

            return 1f;
        }
    }
}
