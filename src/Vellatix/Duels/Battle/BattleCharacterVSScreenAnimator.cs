/*
 * After base setup, overrides the Idle clip with a randomly chosen versus-screen pose and plays
 * Idle on layer 0 when a controller is assigned.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleCharacterVSScreenAnimator : CharacterAnimator
    {
        protected override void Start()
        {
            base.Start();
            var info = GameDefaults.instance.GetRandomVsScreenPose();
            AnimationClip clip = info.LoadAnimation();
            _animatorClipOverrides["Idle"] = clip;
            _animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
            if (_animator.runtimeAnimatorController != null)
                _animator.Play("Idle", 0);
        }
    }
}
