/*
 * Per-damage-type particle data that WeaponFXv3 pairs by index with its own placements. Glow
 * entries add a start color and a color gradient, while particle and animated entries supply only
 * the particle system prefab.
 */
using System;
using UnityEngine;

namespace Vellatix.Duels
{
    public class WeaponFXv3DamageType : ScriptableObject
    {
        [Serializable]
        public class PointBase
        {
            public ParticleSystem particles;
        }

        [Serializable]
        public class GlowPoint : PointBase
        {
            public Gradient colorOverLifetime;
            public Color startColor = Color.white;
        }

        public GlowPoint[] glowPoints;
        public PointBase[] particlesPoints;
        public PointBase[] animatedPoints;
    }
}
