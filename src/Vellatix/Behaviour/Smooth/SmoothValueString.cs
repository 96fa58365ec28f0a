/*
 * Drives a string property numerically: GetValue parses the current text with Convert.ToSingle,
 * and SetValue writes the float back with ToString, both using the current culture.
 */
using System;

namespace Vellatix {
	public class SmoothValueString : SmoothValue {
		private Func<string> _getProperty;

		private Action<string> _setProperty;

		private void CheckGetSet() {
			CheckGetPropertyDelegate(ref _getProperty, propertyName, target);
			CheckSetPropertyDelegate(ref _setProperty, propertyName, target);
		}

		protected override void OnChange() {
			base.OnChange();
			CheckGetSet();
		}

		protected override float GetValue() {
			return Convert.ToSingle(_getProperty());
		}

		protected override void SetValue(float v) {
			_setProperty(v.ToString());
		}
	}
}
