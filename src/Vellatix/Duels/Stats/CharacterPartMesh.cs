/*
 * Render for parts drawn with a rigid MeshRenderer. Setup clones the mesh, hangs it on one named
 * bone of the character with serialized offsets, and attaches any FX stored with the part's
 * database entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterPartMesh: CharacterPartRender
    {
        [SerializeField]
        private MeshRenderer _mesh;

				[SerializeField]
				private string _rootBone;
        
        [Header("Pivot fixes")]
        public Vector3 positionOffset;
        public Vector3 rotationOffset;
        public Vector3 scaleOffset;

        public override Mesh mesh { get { return _mesh.GetComponent<MeshFilter>().sharedMesh; } }
        public override Material material { get { return _mesh.sharedMaterial; } }
        public override Material[] materials { get { return _mesh.sharedMaterials; } }
        public override string rootBone { get { return _rootBone; } }

        public override Transform Setup(CharacterView root, Dictionary<string, Transform> bones)
        {
            var mesh = _mesh.Clone();
            // The bones dictionary throws KeyNotFoundException when the character has no bone
            // named rootBone.
            mesh.transform.parent = bones[rootBone];
            mesh.transform.ResetPRS();
            // The offsets are applied after ResetPRS, so they are the clone's final local
            // transform.
            mesh.transform.localPosition = positionOffset;
            mesh.transform.localRotation = Quaternion.Euler(rotationOffset);
            mesh.transform.localScale = scaleOffset;
            mesh.gameObject.layer = root.gameObject.layer;

            mesh.sharedMaterial = this.material;

            // The part id is the render asset's name up to the first '@'; for example, an asset
            // named Axe@Render resolves to Axe.
            var info = DB.GetItem<CharacterPartInfo>(name.Split('@')[0]);
            var fx = DBUtils.Load<WeaponFXInfo>(info, "FX");
			if (fx != null)
				fx.Setup(mesh.gameObject);

            return mesh.transform;
        }
    }
}
