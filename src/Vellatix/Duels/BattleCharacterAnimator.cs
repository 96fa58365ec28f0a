/*
 * Drives a duelist's Animator through a clip-override map inherited from CharacterAnimator. Start
 * puts random defeat, victory and crit clips into the map and remembers the stock "Response" clip.
 * SetNextAction and SetNextResponse swap the Action and Response clips and store the action's
 * result. ProcessAction and PlayResponse fire the matching trigger and wait for its state to
 * finish. PlayResponse picks its trigger from the stored result, so a Set call must come first.
 * Entering and leaving the Action state raise OnAnimationStarted and OnAnimationEnds with the
 * current Action clip.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
	public class BattleCharacterAnimator : CharacterAnimator
	{
		/// <summary>
		/// Hashes are compared with state.shortNameHash, and VICTORY and DEFEAT are also used as
		/// trigger ids.
		/// </summary>
		private static int ACTION = Animator.StringToHash("Action");
		private static int RESPONSE = Animator.StringToHash("Response");
		private static int CONVERGENCE = Animator.StringToHash("Convergence");
		private static int VICTORY = Animator.StringToHash("Victory");
		private static int BLOCK = Animator.StringToHash("Block");
		private static int DODGE = Animator.StringToHash("Dodge");
		private static int DEFEAT = Animator.StringToHash("Defeat");

		public event Action<BattleAction> OnNextAction;
		public event Action<AnimationClip> OnAnimationStarted;
		public event Action<AnimationClip> OnAnimationEnds;

		private AnimationClip _defaultResponse;
		protected DamageResult _currentActionResult;

		protected override void Start()
		{
			base.Start();
			var i = GameDefaults.instance.GetRandomVictoryAnimation();
			_animatorClipOverrides["Defeat"] = GameDefaults.instance.GetRandomDefeatAnimation().LoadAnimation();
			_animatorClipOverrides["Victory"] = GameDefaults.instance.GetRandomVictoryAnimation().LoadAnimation();
			_animatorClipOverrides["Crit"] = GameDefaults.instance.GetRandomCritAnimation().LoadAnimation();
			_animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
			// Looks up a clip named "Response" among the override controller's clips. If none is
			// found it stays null, and actions without response clips then leave the Response slot
			// unchanged.
			_defaultResponse = _animatorOverrideController.animationClips.Where(c => c.name == "Response").FirstOrDefault();
		}

		public IEnumerator ProcessAction(Action onStart)
		{
			Debug.Log("Play action");
			_animator.SetTrigger("Action");
			if(onStart != null)
			{
				// With a callback, it waits for the Action state to be entered before invoking it,
				// so the callback lines up with the start of the swing.
				yield return StartCoroutine(WaitForEnter("Action"));
				onStart.Invoke();
			}
			yield return StartCoroutine(WaitForExit("Action"));
		}

		protected override void OnEnterState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			base.OnEnterState(animator, state, layerIndex);
			if(state.shortNameHash == ACTION)
			{
				OnAnimationStarted.SafeInvoke(_animatorClipOverrides["Action"]);
			}
		}

		protected override void OnExitState(Animator animator, AnimatorStateInfo state, int layerIndex)
		{
			base.OnExitState(animator, state, layerIndex);
			if(state.shortNameHash == ACTION)
			{
				OnAnimationEnds.SafeInvoke(_animatorClipOverrides["Action"]);
			}
		}

		public void NeedBack(bool back)
		{
			_animator.SetBool("Back", back);
		}
		
		public void NeedForward(bool forward)
		{
			_animator.SetBool("Forward", forward);
		}

		public void CanAction(bool canAction)
		{
			_animator.SetBool("CanAction", canAction);
		}

		public IEnumerator PlayResponse()
		{
			string trigger = null;
			// Success maps to Response, Critical to Crit, Dodge to Dodge and Block to Block. Any
			// other result fires nothing, and the coroutine ends at once.
			if(_currentActionResult == DamageResult.Success)
			{
				trigger = "Response";
			}
			else if(_currentActionResult == DamageResult.Critical)
			{
				trigger = "Crit";
			}
			else if(_currentActionResult == DamageResult.Dodge)
			{
				trigger = "Dodge";
			}
			else if(_currentActionResult == DamageResult.Block)
			{
				trigger = "Block";
			}

			if(trigger != null)
			{
				_animator.SetTrigger(trigger);
				yield return StartCoroutine(WaitForExit(trigger));
			}
		}

		public virtual void SetNextAction(BattleAction action)
		{
			Debug.Log("Set next action overrides + " + action.info.name);
			_currentActionResult = action.result;
			// Reloads the clip and reapplies the whole override map each time, then tells
			// listeners.
			_animatorClipOverrides["Action"] = action.info.animation.LoadAnimation();
			_animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
			DoOnNextAction(action);
		}

		public virtual void SetNextResponse(BattleAction action)
		{
			_currentActionResult = action.result;
			var responseInfo = action.info.animation;
			if(responseInfo.responseAnimations != null && responseInfo.responseAnimations.Length > 0)
			{
				Debug.Log("Set next response overrides");
				// hitCount selects the response clip. Past the end, LoadResponseAnimation falls
				// back to the first clip.
				_animatorClipOverrides["Response"] = responseInfo.LoadResponseAnimation(action.hitCount);
				_animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
			}
			else if(_defaultResponse != null)
			{
				_animatorClipOverrides["Response"] = _defaultResponse;
				_animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
			}
		}

		public void PlayVictory()
		{
			_animator.SetTrigger(VICTORY);
		}

		public void PlayDefeat()
		{
			// Root motion is switched on so the defeat animation can move the body.
			_animator.applyRootMotion = true;
			_animator.SetTrigger(DEFEAT);
		}

		protected void DoOnNextAction(BattleAction action)
		{
			// Subclasses raise OnNextAction through this method, because a C# event can only be
			// invoked from its declaring class.
			OnNextAction.SafeInvoke(action);
		}
	}
}
