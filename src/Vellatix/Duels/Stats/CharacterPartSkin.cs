/*
 * Render for parts drawn with a SkinnedMeshRenderer. Its material properties choose between the
 * serialized default material, per-slot overrides and the source mesh's own materials. Setup
 * clones the mesh, rebinds it to the character's skeleton by bone name and applies the materials.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CharacterPartSkin : CharacterPartRender
    {
        [SerializeField]
        private SkinnedMeshRenderer _mesh;

        [SerializeField]
        private bool _setMaterialsByIndex;

        [SerializeField]
        private MaterialByIndex[] _materialsByIndex;

        public override Mesh mesh { get { return _mesh.sharedMesh; } }

        public override Material material
        {
            get
            {
                // Falls back to the source mesh's shared material when no default material is
                // serialized.
                if (base.material == null)
                {
                    return _mesh.sharedMaterial;
                }
                else
                {
                    return base.material;
                }
            }
        }

        public override Material[] materials
        {
            get
            {
                // Walks every slot of the source mesh and uses the first override with that index,
                // or else the slot's own material; for example, three slots with an override at
                // index 1 give original, override, original. Overrides whose index has no slot are
                // ignored.
                if (_setMaterialsByIndex)
                {
                    List<Material> list = new List<Material>();
                    for (int i = 0; i < _mesh.sharedMaterials.Length; ++i)
                    {
                        var found = _materialsByIndex.Where(m => m.index == i).FirstOrDefault();
                        if (found != null)
                            list.Add(found.material);
                        else
                            list.Add(_mesh.sharedMaterials[i]);
                    }
                    return list.ToArray();
                }
                else
                {
                    // Without per-index overrides, a serialized default material is returned as
                    // the only entry.
                    if (base.material != null)
                    {
                        return new Material[] { base.material };
                    }
                    else
                    {
                        return _mesh.sharedMaterials;
                    }
                }
            }
        }

        public override string rootBone { get { return _mesh.rootBone.name; } }

        public override Transform Setup(CharacterView root, Dictionary<string, Transform> bones)
        {
            var mesh = _mesh.Clone();
            // The bones dictionary throws KeyNotFoundException when the character lacks a bone
            // named after the source root bone.
            mesh.transform.parent = bones[rootBone];
            mesh.transform.ResetPRS();

            // Animations depens on rootbone (ex: mixamorig:Hips, mixamorig:LeftHand), so rootBone have to be original to correctly override
            mesh.rootBone = bones[rootBone];

            // Bones in clip also depens on rootbone var
            mesh.bones = mesh.bones.Select(bone => bones.ContainsKey(bone.name) ? bones[bone.name] : bone).SelectNotNull().ToArray();
            // In the remap above, bones that the character lacks keep the clone's own bone, and
            // SelectNotNull drops null entries.
            mesh.gameObject.layer = root.gameObject.layer;

            if (_setMaterialsByIndex)
            {
                List<Material> list = new List<Material>();
                // Uses the same slot walk as the materials property, but unmatched slots take the
                // clone's materials, and reading Renderer.materials creates per-renderer material
                // instances in Unity.
                for (int i = 0; i < mesh.sharedMaterials.Length; ++i)
                {
                    var found = _materialsByIndex.Where(m => m.index == i).FirstOrDefault();
                    if (found != null)
                        list.Add(found.material);
                    else
                        list.Add(mesh.materials[i]);
                }
                mesh.materials = list.ToArray();
            }
            else
            {
                // Only the single material property is assigned in this branch.
                mesh.sharedMaterial = this.material;
            }

            return mesh.transform;
        }

        /// <summary>
        /// One serialized per-slot override: its material replaces the renderer's material at
        /// index.
        /// </summary>
        [System.Serializable]
        public class MaterialByIndex
        {
            public int index;
            public Material material;
        }
    }
}
