/*
 * Substitutes a configured replacement clip for an action's animation when that animation matches
 * an origin entry. Otherwise it behaves like the base animator, and responses are not changed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
	public class BattleCharacterAnimatorPredefined : BattleCharacterAnimator
	{
		[SerializeField]
		private BattleAnimationRedefines[] _actionAnimationReplacements;

		public override void SetNextAction(BattleAction action)
		{
			Debug.Log("Set next action overrides + " + action.info.name);
			_currentActionResult = action.result;
			// Choose action animation here
			var replacement = _actionAnimationReplacements.Where(r => r.origin == action.info.animation.animation).FirstOrDefault().replacement;
			_animatorClipOverrides["Action"] = replacement != null ? replacement.LoadAnimation() : action.info.animation.LoadAnimation();
			_animatorOverrideController.ApplyOverrides(_animatorClipOverrides);
			DoOnNextAction(action);
		}

		public override void SetNextResponse(BattleAction action)
		{
			base.SetNextResponse(action);
		}

		[Serializable]
		public struct BattleAnimationRedefines
		{
			public AnimationInfo origin;
			public AnimationInfo replacement;
		}
	}
}
