/*
 * Database singleton holding a default battle animator controller and an array of AnimationInfo
 * entries, reached through its static instance accessor.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	public class ActionAnimationsReplacementInfo : DBSingleton<ActionAnimationsReplacementInfo>
	{
		public RuntimeAnimatorController battleDefaultController;
		public AnimationInfo[] battleAnimation;

		public static ActionAnimationsReplacementInfo instance { get { return GetInstance<ActionAnimationsReplacementInfo>(); } }
	}
}
