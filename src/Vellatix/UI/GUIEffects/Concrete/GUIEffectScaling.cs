/*
 * Scales this transform locally from _startLocalScale, zero by default, to _endLocalScale, one by
 * default, as progress advances.
 */
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectScaling : GUIEffect
	{
		#region Fields

		Transform _transform;

		[SerializeField]
		Vector3 _startLocalScale = Vector3.zero;

		[SerializeField]
		Vector3 _endLocalScale = Vector3.one;

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			// SetProgress needs this cached transform.
			_transform = transform;
			return true;
		}

		protected override void SetProgress(float percent)
		{
			_transform.localScale = MathUtils.FreeLerp(_startLocalScale, _endLocalScale, percent);
		}

		#endregion
	}
}
