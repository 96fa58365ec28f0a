/*
 * Holds the data for one battle animation as an asset: its range, flag sets, the attack clip and
 * the response clips. It also loads those clips, falling back to the first response clip when a
 * hit index runs past the array.
 */
using UnityEngine;

namespace Vellatix.Duels
{
	[CreateAssetMenu(menuName = "Duels infos/Battle animation", fileName = "NewBattleAnimation.asset")]
	public class BattleAnimationInfo : ScriptableObject
	{
		[EnumFlag]
		public BattleAnimationModificators modificators;
		public float range;
		public AnimationInfo animation;
		public AnimationInfo[] responseAnimations;
		public float[] responseDamagePercents;
		[EnumFlag]
		public WeaponHide weaponHideFlags;

		public AnimationClip LoadAnimation()
		{
			return animation.LoadAnimation();
		}

		/// <summary>
		/// An index at or past the end returns the first response clip, or null when the array is
		/// empty or its first entry is null. For example, index 3 with two response entries loads
		/// entry 0.
		/// </summary>
		public AnimationClip LoadResponseAnimation(int index)
		{
			if(index >= responseAnimations.Length)
			{
				if(responseAnimations.Length == 0 || responseAnimations[0] == null)
				{
					return null;
				}
				else
				{
					return responseAnimations[0].LoadAnimation();
				}
			}
			return responseAnimations[index].LoadAnimation();
		}

		[System.Flags]
		public enum BattleAnimationModificators
		{
			None = 1,
			CustomResponse = 1 << 1,
			Ranged = 1 << 2,
			Projectile = 1 << 3,
			Magic = 1 << 4,
		}

		[System.Flags]
		public enum WeaponHide
		{
			Weapon = 1 << 1,
			Offhand = 1 << 2,
		}
	}
}
