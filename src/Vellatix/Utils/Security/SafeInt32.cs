using System;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Stores int value in safe way (crypted in memory)
	/// </summary>
	[Serializable]
	public class SafeInt32 {
		[SerializeField]
		private int _codeKey;

		[SerializeField]
		private int _value;

		public SafeInt32() {
			_codeKey = (int)(UnityEngine.Random.value * int.MaxValue);
			// The key must be set first, because the setter XORs the value with it.
			value = 0;
		}

		public int value {
			get { return _value ^ _codeKey; }
			set { _value = value ^ _codeKey; }
		}
	}
}
