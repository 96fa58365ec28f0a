/*
 * Gives a character an override controller and tracks which animator state it is in, so subclasses
 * can wait for state changes in coroutines. Start wraps the child Animator's controller in an
 * AnimatorOverrideController and reads its clip pairs into an AnimatorClipOverrides list.
 * EnterState and ExitState update the tracked state hash, which WaitForEnter and WaitForExit poll
 * once per frame.
 */
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
	public class CharacterAnimator : MonoBehaviour
	{
		protected Animator _animator;
		protected AnimatorOverrideController _animatorOverrideController;
		protected AnimatorClipOverrides _animatorClipOverrides;

		private int _currentState;

		protected virtual void Start()
		{
			_animator = GetComponentInChildren<Animator>();
			_animatorOverrideController = new AnimatorOverrideController(_animator.runtimeAnimatorController);
			_animator.runtimeAnimatorController = _animatorOverrideController;
			_animatorClipOverrides = new AnimatorClipOverrides(_animatorOverrideController.overridesCount);
			_animatorOverrideController.GetOverrides(_animatorClipOverrides);
		}

		public void EnterState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			OnEnterState(animator, state, layerIndex);
		}

		public void ExitState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			OnExitState(animator, state, layerIndex);
		}

		protected virtual void OnEnterState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			_currentState = state.shortNameHash;
		}

		protected virtual void OnExitState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			// An exit clears the state only if it matches the one last entered, so an exit
			// reported after the next enter does not erase it.
			if (_currentState == state.shortNameHash)
			{
				_currentState = 0;
			}
		}

		protected IEnumerator WaitForEnter(string state)
		{
			int hash = Animator.StringToHash(state);
			while (_currentState != hash)
			{
				yield return null;
			}
		}

		protected IEnumerator WaitForExit(string state)
		{
			yield return WaitForEnter(state);
			int hash = Animator.StringToHash(state);
			while (_currentState == hash)
			{
				yield return null;
			}
		}
	}
}
