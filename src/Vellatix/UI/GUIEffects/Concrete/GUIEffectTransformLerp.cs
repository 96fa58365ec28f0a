/*
 * Blends this transform's world position and rotation, and its local scale, between two reference
 * transforms by progress. Initialization fails unless both references are set.
 */
using UnityEngine;

namespace Vellatix
{
	[ExecuteInEditMode]
	public class GUIEffectTransformLerp : GUIEffect
	{
		#region Fields

		public Transform from;
		public Transform to;

		Transform _transform;

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			_transform = transform;
			return from != null && to != null;
		}

		protected override void SetProgress(float percent)
		{
			// The references are read on every call, so moving them changes the blend; each Lerp
			// clamps percent to 0..1.
			_transform.position = Vector3.Lerp(from.position, to.position, percent);
			_transform.rotation = Quaternion.Lerp(from.rotation, to.rotation, percent);
			_transform.localScale = Vector3.Lerp(from.localScale, to.localScale, percent);
		}

		#endregion
	}
}
