using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Stores float value in safe way (crypted in memory)
	/// </summary>
	public class SafeFloat {
		private readonly int _key;

		private readonly int _round;

		private int _rationalPart;

		private int _irrationalPart;

		public SafeFloat(int round) {
			_key = (int)(Mathf.Abs(Random.value) * int.MaxValue);
			_round = (int)Mathf.Pow(10, Mathf.Clamp(round, 0, 9));
			value = 0f;
		}

		public float value {
			get {
				int rational = _rationalPart ^ _key;
				float irrational = _irrationalPart ^ _key;
				return rational + irrational / _round;
			}
			set {
				int rational = Mathf.FloorToInt(value);
				int irrational = (int)((value - rational)*_round);

				_irrationalPart = irrational ^ _key;
				_rationalPart = rational ^ _key;
			}
		}
	}
}
