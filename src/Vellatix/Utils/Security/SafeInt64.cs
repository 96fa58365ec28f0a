using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Stores long value in safe way (crypted in memory)
	/// </summary>
	public class SafeInt64 {
		private readonly long _codeKey;

		private long _value;

		public SafeInt64() {
			// The two halves are drawn separately. The uint cast keeps a negative low half from
			// sign-extending over the high 32 bits.
			_codeKey = ((long)Random.Range(int.MinValue, int.MaxValue) << 32) | (uint)Random.Range(int.MinValue, int.MaxValue);
			value = 0L;
		}

		public long value {
			get { return _value ^ _codeKey; }
			set { _value = value ^ _codeKey; }
		}
	}
}
