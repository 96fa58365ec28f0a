/*
 * Action info whose animation can be swapped at runtime. The animation is null until
 * ChangeAnimation is called.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class FakeBattleActionInfo : BattleActionInfo {
        BattleAnimationInfo _tempAnimation;

        public override BattleAnimationInfo animation { get { return _tempAnimation; } }

        public BattleAnimationInfo[] fakeBattleAnimations;

        public void ChangeAnimation(BattleAnimationInfo newAnimation) {
            _tempAnimation = newAnimation;
        }
    }
}
