/*
 * Presents one Rank row: name, country looked up in the database, place, wins, whether the row is
 * the logged-in player, and a color chosen by place. Fight starts a ranked battle against that
 * member in their group.
 */
namespace Vellatix.Duels {
	using System;
	using UnityEngine;

	public class RankGUIView : GUIItemView {
		[SerializeField] Color _firstPlaceColor = Color.white;
		[SerializeField] Color _secondPlaceColor = Color.white;
		[SerializeField] Color _thirdPlaceColor = Color.white;
		[SerializeField] Color _otherPlaceColor = Color.white;

		// Member    -------------------------------------------------------

		public Rank rank {
			get {
				return GetItem<Rank>();
			}
		}

		public string playerName {
			get {
				return rank.name;
			}
		}

		public CountryInfo countryInfo {
			get {
				return DB.GetItem<CountryInfo>(rank.country);
			}
		}

		public bool isYou {
			get {
				return string.Equals(Singleton<App>.instance.profile.id, rank.id);
			}
		}

		public int place {
			get {
				return rank.place;
			}
		}

		public bool hasMedal {
			get {
				// The player's own row always counts as having a medal, which also hides the fight
				// button on it.
				if (isYou) {
					return true;
				}
				return rank.hasPoint;
			}
		}

		public int pointsAmount {
			get {
				return rank.wins;
			}
		}

		public bool isEmpty {
			get {
				return rank.isEmpty;
			}
		}

		public bool  needFightButton{
			get {
				return !isYou && !hasMedal;
			}
		}

		public void Fight() {
			Singleton<App>.instance.StartRankedBattle(rank.group.id, rank.id);
		}

		public Color indexColor {
			get {
				// Places 1 to 3 get their own colors. Any other place, including 0 for a rank
				// missing from its group, uses the fallback.
				switch (place) {
					case 1:
						return _firstPlaceColor;
					case 2:
						return _secondPlaceColor;
					case 3:
						return _thirdPlaceColor;
					default:
						return _otherPlaceColor;
				}
			}
		} 
	}
} // namespace Vellatix.Duels
