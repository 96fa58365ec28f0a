/*
 * Static helpers for Unity vectors: an unclamped interpolation, a per-axis approximate equality
 * test, component-wise reciprocals, and conversions between Vector2 and Vector3 that zero or drop
 * z.
 */
using UnityEngine;

namespace Vellatix
{
    public static class MathUtils
    {
        /// <summary>
        /// Unlike Vector3.Lerp, t is not clamped, so from (0,0,0) to (1,0,0) with t = 2 gives
        /// (2,0,0).
        /// </summary>
        public static Vector3 FreeLerp( Vector3 from, Vector3 to, float t )
        {
            return from + ( to - from ) * t;
        }

        /// <summary>
        /// Each axis is compared on its own, so this tests a cube around b, not a distance.
        /// </summary>
        public static bool Near( this Vector3 a, Vector3 b, float delta = 0.00001f )
        {
            return Mathf.Abs( a.x - b.x ) <= delta && Mathf.Abs( a.y - b.y ) <= delta && Mathf.Abs( a.z - b.z ) <= delta;
        }

        public static Vector3 InverseValues( this Vector3 v )
        {
            // A zero component gives infinity under float division instead of throwing.
            return new Vector3( 1f / v.x, 1f / v.y, 1f / v.z );
        }

        public static Vector3 ToVector3( this Vector2 v )
        {
            return new Vector3( v.x, v.y, 0f );
        }

        public static Vector2 ToVector2( this Vector3 v )
        {
            return new Vector2( v.x, v.y );
        }
    }
}
