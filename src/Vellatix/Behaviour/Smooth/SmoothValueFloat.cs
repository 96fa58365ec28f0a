/*
 * Binds the target's property directly as a float getter and setter. OnChange refreshes the
 * binding on every change, so GetValue and SetValue use the current target.
 */
using System;

namespace Vellatix {
	/// <summary>
	/// Value types that can be smoothly changed
	/// </summary>
	public class SmoothValueFloat : SmoothValue {
		private Func<float> _getProperty;

		private Action<float> _setProperty;

		private void CheckGetSet() {
			CheckGetPropertyDelegate(ref _getProperty, propertyName, target);
			CheckSetPropertyDelegate(ref _setProperty, propertyName, target);
		}

		protected override void OnChange() {
			base.OnChange();
			CheckGetSet();
		}

		protected override float GetValue() {
			return _getProperty();
		}

		protected override void SetValue(float v) {
			_setProperty(v);
		}
	}
}
