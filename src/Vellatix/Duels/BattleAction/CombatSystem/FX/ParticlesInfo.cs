/*
 * Asset that lists particle prefabs to spawn at named bones. Setup clones a prefab and parents it
 * to the bone found under the target, or to defaultParent when no bone matches. It then applies
 * the offsets, detaches the clone if asked, and returns its Particles component with the delays
 * copied in.
 */
using System;
using UnityEngine;


namespace Vellatix.Duels {
	
	public class ParticlesInfo : ScriptableObject {
		
		[SerializeField] ParticlesPoint[] _particlesPoints;

		public ParticlesPoint[] particlesPoints {
			get { return _particlesPoints; }
		}

		[Serializable] public class ParticlesPoint {
			public string boneName;
			public GameObject particles;
			public Vector3 positionOffset;
			public Vector3 rotationOffset;
			public bool disattach;
			public float delay;
			public float delayBeforeDeath;
			public Vector3 scaleOffset = Vector3.one;
			public Particles Setup(Transform target, Transform defaultParent) {
				return Setup(target, defaultParent, false);
			}

			public Particles Setup(Transform target, Transform defaultParent, bool mirrored) {
				var newGo = ObjectUtils.Clone(particles);
				return Setup(target, newGo, defaultParent, mirrored);
			}

			public Particles Setup(Transform target, GameObject newParticlesObject, Transform defaultParent, bool mirrored) {
				var parent = TransformUtils.GetChildByName(target, boneName);
				if (parent == null) parent = defaultParent;
				if (newParticlesObject == null) {
					return null;
				}
				var nt = newParticlesObject.transform;
				nt.parent = parent;
				TransformUtils.ResetPRS(nt);
				nt.localPosition = positionOffset;
				// Mirroring negates the z rotation and the z scale, so a rotationOffset of (10,
				// 20, 30) becomes (10, 20, -30).
				if (mirrored) {
					var euler = new Vector3(rotationOffset.x, rotationOffset.y, -1 * rotationOffset.z);
					nt.localRotation = Quaternion.Euler(euler);
					nt.localScale = new Vector3(1, 1, -1);
				} else {
					nt.localRotation = Quaternion.Euler(rotationOffset);
				}
				
				// A zero scaleOffset keeps the scale set above; any other value replaces it, with
				// z negated when mirrored.
				if (scaleOffset.magnitude > 0)
				{
					nt.localScale = mirrored ? new Vector3(scaleOffset.x, scaleOffset.y, -1 * scaleOffset.z) : scaleOffset;
				}
				
				// Setting the parent to null keeps the world placement just computed, so the
				// effect stays where the bone was but no longer follows it.
				if (disattach) {
					nt.parent = null;
				}
				var p = newParticlesObject.GetComponent<Particles>();
				if (p == null) {
					p = newParticlesObject.AddComponent<Particles>();
				}
				p.delay = delay;
				p.delayBeforeDeath = delayBeforeDeath;

				return p;
			}
		}

	}
}
