/*
 * Holds one ranking group member decoded from JSON. Wins are counted from the set bits of
 * winsMask. A group reference, set by SetGroup, lets place and hasPoint read the group's sorted
 * list and mask.
 */
namespace Vellatix.Duels {

	using System;
	using System.Collections.Generic;
	using Vellatix.Json;
	using UnityEngine;

	public class Rank : IJsonDecoding, IComparable {
		public bool isEmpty;
		public string id;
		public string name;
		public string country;
		public int wins;
		public int winsMask;
		public string facebookId;
		public RankingGroupBase group;
		public int index = -10;

		void IJsonDecoding.Decode(IDictionary<string, object> data) {
			isEmpty = data.GetBool("isEmpty", false);
			// Empty entries keep their defaults, so index stays -10 and wins stays 0.
			if (!isEmpty) {
				id = data.GetString("pid", string.Empty);
				name = data.GetString("name", string.Empty);
				country = data.GetString("country", "XX");
				facebookId = data.GetString("facebookId", string.Empty);
				index = data.GetInt32("i", 0);
				winsMask = data.GetInt32("winsMask", 0);
				wins = CountBits(winsMask);
			}
		}

		public int place {
			get {
				// SetGroup must run first, and a rank missing from the list yields 0.
				return group.members.IndexOf(this) + 1;
			}
		}

		public bool hasPoint {
			get {
				// Tests the group mask bit at index. Index 3 tests 8, while the default -10 rounds
				// to 0 and gives false.
				return ((group.winsMask & Convert.ToInt32(Math.Pow(2, index))) != 0);
			}
		}

		public void SetGroup(RankingGroupBase group) {
			this.group = group;
		}

		int IComparable.CompareTo(object obj) {
			if (obj is Rank) {
				Rank r = (Rank)obj;
				if (wins.CompareTo(r.wins) == 0) {
					// Most wins come first; with equal wins the higher index comes first.
					return -index.CompareTo(r.index);
				}
				return -wins.CompareTo(r.wins);
			}
			throw new ArgumentException("Object is not a MyObject ");
		}

		int CountBits(int value) {
			int count = 0;
			while (value != 0) {
				count++;
				// Each pass clears the lowest set bit, so 11 (binary 1011) counts 3.
				value &= value - 1;
			}
			return count;
		}
	}
} // namespace Vellatix.Duels
