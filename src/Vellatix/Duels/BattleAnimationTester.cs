/*
 * Holds an animator and an animation info; it runs in edit mode.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	[ExecuteInEditMode]
	public class BattleAnimationTester : MonoBehaviour
	{
		public Animator animator;
		public AnimationInfo animationInfo;
	}
}
