/*
 * Immutable 2D spline sample holding a position and the given tan and dist values, all fixed at
 * construction.
 */
using UnityEngine;

namespace Vellatix
{
	public class SplinePoint
	{
		public readonly Vector2		pos;
		public readonly float		tan;
		public readonly float		dist;
		
		public SplinePoint(float x, float y, float tan, float dist)
		{
			pos = new Vector2(x, y);
			this.tan = tan;
			this.dist = dist;
		}
	}
}
