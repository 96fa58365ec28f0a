/*
 * Keeps a float as XOR-masked integer and fractional parts under a random key, keeping round
 * decimal digits. Example with round 2: 3.14159 stores 3 and 14 and reads back as 3.14, while
 * -1.25 floors to -2 with 75 and reads back as -1.25.
 */
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Stores float value in safe way (crypted in memory)
	/// </summary>
	public class SafeFloat {
		private readonly int _key;

		private readonly int _round;

		private int _integerPart;

		private int _fractionalPart;

		public SafeFloat(int round) {
			_key = (int)(Mathf.Abs(Random.value) * int.MaxValue);
			_round = (int)Mathf.Pow(10, Mathf.Clamp(round, 0, 9));
			value = 0f;
		}

		public float value {
			get {
				int integer = _integerPart ^ _key;
				float fractional = _fractionalPart ^ _key;
				return integer + fractional / _round;
			}
			set {
				int integer = Mathf.FloorToInt(value);
				int fractional = (int)((value - integer)*_round);

				_fractionalPart = fractional ^ _key;
				_integerPart = integer ^ _key;
			}
		}
	}
}
