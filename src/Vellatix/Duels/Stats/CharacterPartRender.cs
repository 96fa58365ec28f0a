/*
 * Abstract render asset for a character part. Subclasses supply the mesh, the materials and the
 * root bone name, and Setup attaches a copy to a character's name-keyed bones and returns its
 * transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public abstract class CharacterPartRender : ScriptableObject
    {
        [Header("Misc")]
	    public Vector3 renderPositionOffset;
	    public Vector3 renderRotationOffset;

        [SerializeField, Space(10)]
        private Material _material;
			
        public virtual Material material { get { return _material; } }
        public abstract Material[] materials { get; }
        public abstract string rootBone { get; }
		public abstract Mesh mesh { get; }

        public abstract Transform Setup(CharacterView root, Dictionary<string, Transform> bones);
    }
}
