/*
 * Forwards animator state enter and exit events to the BattleCharacterAnimator on or above the
 * animated object, passing animator, state info and layer unchanged.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class BattleCharacterSMB : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponentInParent<BattleCharacterAnimator>()
                    .EnterState(animator, stateInfo, layerIndex);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.GetComponentInParent<BattleCharacterAnimator>()
                    .ExitState(animator, stateInfo, layerIndex);
        }
    }
}
