/*
 * While enabled, listens to the static Profile.OnKeyChanged event and passes only changes whose
 * key equals this subclass's key on to ProcessKeyValue.
 */
using UnityEngine;

namespace Vellatix.Duels {
	public abstract class AbstractProfileKeyValueProcessor : MonoBehaviour {
		public abstract string key { get; }

		void OnEnable() {
			Profile.OnKeyChanged += OnProfileKeyChanged;
		}

		void OnDisable() {
			Profile.OnKeyChanged -= OnProfileKeyChanged;
		}

		void OnProfileKeyChanged(string key, object value) {
			if(key == this.key) {
				ProcessKeyValue(key, value);
			}
		}

		public abstract void ProcessKeyValue(string key, object value);
	}
}
