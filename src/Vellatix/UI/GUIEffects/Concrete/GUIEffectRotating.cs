/*
 * Sets this transform's local Euler angles by interpolating between two stored angle triples.
 */
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectRotating : GUIEffect
	{
		#region Fields

		Transform _transform;

		[SerializeField]
		Vector3 _startLocalAngles = Vector3.zero;

		[SerializeField]
		Vector3 _endLocalAngles = Vector3.zero;

		#endregion

		#region Methods

		protected override bool Initialize()
		{
			_transform = transform;
			return true;
		}

		protected override void SetProgress(float percent)
		{
			// Interpolation is componentwise with percent clamped to 0..1, so going from 0 to 350
			// degrees turns the long way.
			_transform.localEulerAngles = Vector3.Lerp(_startLocalAngles, _endLocalAngles, percent);
		}

		#endregion
	}
}
