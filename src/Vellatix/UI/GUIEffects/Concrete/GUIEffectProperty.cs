/*
 * Writes the effect's progress, scaled by _multiplier, into a float property delegate.
 */
using UnityEngine;

namespace Vellatix
{
	public class GUIEffectProperty : GUIEffect
	{
		#region Fields

		[SerializeField, PropertyDelegateSettings(typeof(float))]
		PropertyDelegate _propertyDelegate;

		[SerializeField]
		float _multiplier = 1f;

		#endregion

		#region Methods

		protected override void SetProgress(float percent)
		{
			// With _multiplier 100, progress 0.25 writes 25, and nothing is clamped here.
			_propertyDelegate.Set(percent * _multiplier);
		}

		protected override bool Initialize()
		{
			if (_propertyDelegate == null)
				return false;

			// Readiness needs both read and write access.
			var success = _propertyDelegate.Initialize<float>(Application.isPlaying);

			return success && _propertyDelegate.canRead && _propertyDelegate.canWrite;
		}

		#endregion
	}
}
