/*
 * Asset that maps animation points to the particle effects and weapon effects to spawn there. Both
 * lookups scan their serialized array and return the array of the first entry whose animationPoint
 * matches. When nothing matches they return a new empty array rather than null.
 */
using System;
using System.Linq;
using UnityEngine;


namespace Vellatix.Duels
{
	public class AnimationParticlesInfo : ScriptableObject
	{
		[SerializeField] AnimationParticlesPoint[] _points;
		[SerializeField] AnimationWeaponPoint[] _weaponPoints;

		public AnimationParticlesPoint[] points
		{
			get { return _points; }
		}

		public AnimationWeaponPoint[] weaponPoints
		{
			get	{ return _weaponPoints; }
		}

		public ParticlesInfo[] GetByAnimationPoint(BattleCharacterParticles.AnimationPoint animationPoint)
		{
			var point = points
				.Where(p => p.animationPoint == animationPoint)
				.FirstOrDefault();

			return point != null ? point.particles : new ParticlesInfo[0];
		}

		public WeaponFXv3DamageType[] GetWeaponParticlesByAnimationPoint(BattleCharacterParticles.AnimationPoint animationPoint)
		{
			// A null weaponPoints array counts as no match, so the result is an empty array.
			AnimationWeaponPoint point =  weaponPoints != null ? weaponPoints
				.Where(p => p.animationPoint == animationPoint)
				.FirstOrDefault()
			: null ;

			return point != null ? point.weaponParticles : new WeaponFXv3DamageType[0] ;
		}

		[Serializable]
		public class AnimationPoint
		{
			public BattleCharacterParticles.AnimationPoint animationPoint;
		}

		[Serializable]
		public class AnimationParticlesPoint : AnimationPoint
		{
			public ParticlesInfo[] particles;
		}

		[Serializable]
		public class AnimationWeaponPoint : AnimationPoint
		{
			public WeaponFXv3DamageType[] weaponParticles;
		}
	}
}
