/*
 * Receives animation events for a character. Damage and cast events are forwarded to the linked
 * BattleCharacterController, and each sound event passes a fixed sound type name to its PlayAudio
 * at full volume.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleAnimationEvents : MonoBehaviour
    {
        [SerializeField] private BattleCharacterController _controller;

        public void DealDamage() { _controller.OnHit(); }

        /// <summary>
        /// Empty handlers still give these events a receiving method, since Unity reports an error
        /// for an animation event with no matching method.
        /// </summary>
        public void StartStrike() { }

        public void StopStrike() { }

        public void Recovered() { }

        public void CastPrepare() { _controller.PrepareCast(); }

        public void CastCommit() { _controller.CommitCast(); }

        public void HideWeapon() {}

        public void Play(string type, float volume = 1f)
        {
            _controller.PlayAudio(type, volume);
        }

        public void Grunt() { Play("Grunt"); }

        public void Swing() { Play("Swing"); }

        public void Hurt() { Play("Hurt"); }

        public void Punch() { Play("Punch"); }

        public void Fall() { Play("Fall"); }

        public void Breath() { Play("Breath"); }

        public void LightBreath() { Play("LightBreath"); }

        public void Mad() { Play("Mad"); }

        public void Death() { Play("Death"); }

        public void Faint() { Play("Faint"); }

        public void Walk() { Play("Walk"); }

    }
}
