/*
 * Asset that wraps a hit-effect particle prefab; it is loaded per damage type, with a fallback to
 * the default hit effect.
 */
using UnityEngine;


namespace Vellatix.Duels {

	public class HitParticlesInfo : ScriptableObject {
		
		[SerializeField] ParticleSystem _particles;

		/// <summary>
		/// Each call clones the prefab and makes sure the copy has DestroyParticleAtEnd, so the
		/// copy removes itself when its particles finish.
		/// </summary>
		public ParticleSystem CreateParticles() {
			var p = ObjectUtils.Clone(_particles);
		    var autoDestroy = p.GetComponent<DestroyParticleAtEnd>();
		    if (autoDestroy == null)
		    {
			    autoDestroy = p.gameObject.AddComponent<DestroyParticleAtEnd>();
		    }
		    return p;
		}

		public static HitParticlesInfo LoadForDamageType(DamageType damageType)
		{
		    HitParticlesInfo hitInfo;
		    
		    var info = DamageTypeInfo.ByDamageType(damageType);
			hitInfo = DBUtils.Load<HitParticlesInfo>(info, "Hit");

            // When no "Hit" asset exists for the damage type,
            // GameDefaults.instance.defaultHitEffect is used.
            if (hitInfo == null)
            {
			    hitInfo = GameDefaults.instance.defaultHitEffect;
            }
			
			return hitInfo;
		}

	}
}
