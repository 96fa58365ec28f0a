/*
 * Builds weapon particle effects by pairing placement data held here with particle data from a
 * WeaponFXv3DamageType. The Setup overloads narrow a DamageType to its DamageTypeInfo and load its
 * WeaponEffect asset. They then clone one particle system under the parent for each index present
 * in both arrays of a kind: glow, emitter or animated. An empty array is returned when no info or
 * effect asset is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Duels
{
    public class WeaponFXv3 : ScriptableObject
    {
        /// <summary>
        /// Placement shared by all point kinds: offsets and a mesh used by the subclasses. Setup
        /// clones the damage type's particle prefab under the parent with these local offsets.
        /// </summary>
        [Serializable]
        public class ParticlePoint
        {
            public Vector3 positionOffset;
            public Vector3 rotationOffset;
            public Mesh mesh;

            public virtual Transform Setup(WeaponFXv3DamageType.PointBase basePoint, Transform parent)
            {
                var item = ObjectUtils.Clone(basePoint.particles).transform;
                item.parent = parent;
                item.ResetPRS();
                item.localPosition = positionOffset;
                item.localRotation = Quaternion.Euler(rotationOffset);
                return (item);
            }
        }

        [Serializable]
        public class GlowPoint : ParticlePoint
        {
            public float startSize = 1;

            /// <summary>
            /// Sets the color from the damage type's GlowPoint, and the size and mesh from this
            /// point. The cast requires the paired damage-type entry to be a GlowPoint.
            /// </summary>
            public override Transform Setup(WeaponFXv3DamageType.PointBase basePoint, Transform parent)
            {
                var item = base.Setup(basePoint, parent);
                item.name = "glow";
                var particles = item.GetComponent<ParticleSystem>();
                var fxBasePoint = basePoint as WeaponFXv3DamageType.GlowPoint;
                var particlesMain = particles.main;
                particlesMain.startColor = fxBasePoint.startColor;
                // startSize is a MinMaxCurve struct, so it is copied, changed and assigned back
                // for the change to take effect.
                var startSize = particlesMain.startSize;
                startSize.constant = this.startSize;
                particlesMain.startSize = startSize;
                var renderer = particles.GetComponent<Renderer>() as ParticleSystemRenderer;
                renderer.mesh = mesh;
                var colorOverLifeTime = particles.colorOverLifetime;
                colorOverLifeTime.color = fxBasePoint.colorOverLifetime;
                return (item);
            }
        }

        [Serializable]
        public class EmitterPoint : ParticlePoint
        {
            public float emitterSize = 1;

            /// <summary>
            /// Also creates a sibling object carrying the mesh with a hidden MeshRenderer. It
            /// becomes the particle shape's mesh source, so particles spawn from the mesh scaled by
            /// emitterSize.
            /// </summary>
            public override Transform Setup(WeaponFXv3DamageType.PointBase basePoint, Transform parent)
            {
                var item = base.Setup(basePoint, parent);
                // The name counts the parent's children after the clone was added. For example, a
                // mesh named Blade with three children gives Blade_em4.
                var meshTransform = new GameObject(mesh.name + "_em" + (parent.childCount + 1)).transform;
                meshTransform.parent = parent;
                meshTransform.ResetPR();
                meshTransform.localPosition = positionOffset;
                meshTransform.localRotation = Quaternion.Euler(rotationOffset);
                var meshFilter = meshTransform.gameObject.AddComponent<MeshFilter>();
                meshFilter.mesh = mesh;
                var meshRenderer = meshTransform.gameObject.AddComponent<MeshRenderer>();
                // The renderer is disabled so the mesh itself is never drawn but still serves as
                // the emission shape.
                meshRenderer.enabled = false;
                var particles = item.GetComponent<ParticleSystem>();
                var particlesShape = particles.shape;
                particlesShape.meshRenderer = meshRenderer;
                particlesShape.meshScale = emitterSize;
                return (item);
            }
        }

        [Serializable]
        public class AnimatedPoint : ParticlePoint
        {
            public float startSize = 1;

            /// <summary>
            /// Like GlowPoint but without color: only the start size and the renderer's mesh are
            /// set.
            /// </summary>
            public override Transform Setup(WeaponFXv3DamageType.PointBase basePoint, Transform parent)
            {
                var item = base.Setup(basePoint, parent);
                var particles = item.GetComponent<ParticleSystem>();
                var particlesMain = particles.main;
                var startSize = particlesMain.startSize;
                startSize.constant = this.startSize;
                particlesMain.startSize = startSize;
                var renderer = particles.GetComponent<Renderer>() as ParticleSystemRenderer;
                renderer.mesh = mesh;
                return (item);
            }
        }

        public GlowPoint[] glowPoints;
        public EmitterPoint[] emitterPoints;
        public AnimatedPoint[] animatedPoints;

        public Transform[] Setup(DamageType damageType, Transform parent)
        {
            // Takes the first DamageTypeInfo in the database with this damageType. With none, the
            // next overload returns an empty array.
            var damageTypeInfo = DB.GetItems<DamageTypeInfo>().Where(info => info.damageType == damageType).FirstOrDefault();
            return (Setup(damageTypeInfo, parent));
        }

        public Transform[] Setup(DamageTypeInfo damageTypeInfo, Transform parent)
        {
            if (damageTypeInfo == null)
            {
                return (new Transform[0]);
            }
            var fx = DBUtils.Load<WeaponFXv3DamageType>(damageTypeInfo, "WeaponEffect");
            return (Setup(fx, parent));
        }

        public Transform[] Setup(WeaponFXv3DamageType damageFX, Transform parent)
        {
            if (damageFX == null)
            {
                return (new Transform[0]);
            }
            var result = new List<Transform>();
            // Pairing is by index. Three glowPoints here and two in damageFX produce two glow
            // objects, and the third placement is ignored.
            if (glowPoints != null && damageFX.glowPoints != null)
            {
                for (int i = 0; i < glowPoints.Length; i++)
                {
                    var basePoint = glowPoints[i];
                    if (i < damageFX.glowPoints.Length)
                    {
                        result.Add(basePoint.Setup(damageFX.glowPoints[i], parent));
                    }
                }
            }
            // Emitter placements pair with the damage type's particlesPoints.
            if (emitterPoints != null && damageFX.particlesPoints != null)
            {
                for (int i = 0; i < emitterPoints.Length; i++)
                {
                    var basePoint = emitterPoints[i];
                    if (i < damageFX.particlesPoints.Length)
                    {
                        result.Add(basePoint.Setup(damageFX.particlesPoints[i], parent));
                    }
                }
            }
            if (animatedPoints != null && damageFX.animatedPoints != null)
            {
                for (int i = 0; i < animatedPoints.Length; i++)
                {
                    var basePoint = animatedPoints[i];
                    if (i < damageFX.animatedPoints.Length)
                    {
                        result.Add(basePoint.Setup(damageFX.animatedPoints[i], parent));
                    }
                }
            }
            // Results are ordered glow, then emitter, then animated.
            return (result.ToArray());
        }
    }
}
