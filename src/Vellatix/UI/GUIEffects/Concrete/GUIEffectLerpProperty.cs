/*
 * Writes a float into a property delegate, interpolated between _from and _to by the effect's
 * progress.
 */
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectLerpProperty : GUIEffect
	{
		#region Fields

		[SerializeField, PropertyDelegateSettings(typeof(float))]
		PropertyDelegate _propertyDelegate;

		[SerializeField]
		float _from = 0f, _to = 1f;

		#endregion

		#region Methods

		protected override void SetProgress(float percent)
		{
			// LerpUnclamped extrapolates: from 0 to 10 at percent 1.2 writes 12.
			_propertyDelegate.Set(Mathf.LerpUnclamped(_from, _to, percent));
		}

		protected override bool Initialize()
		{
			if (_propertyDelegate == null)
				return false;

			// Logs only in play mode; the effect is ready only if the property can be both read
			// and written.
			var success = _propertyDelegate.Initialize<float>(Application.isPlaying);

			return success && _propertyDelegate.canRead && _propertyDelegate.canWrite;
		}

		#endregion
	}
}
