/*
 * Exposes a RankingGroupBase to the UI: league, one-based league index, time left and title. It
 * also gives the logged-in player's name, position and wins, found by matching the profile id
 * among the members.
 */
namespace Vellatix.Duels {
	using Vellatix.Json;

	public class RankingGroupBaseGUIView : GUIItemView {
		private RankingGroupBase rgroup {
			get {
				return GetItem<RankingGroupBase>();
			}
		}
			
		private Rank rank {
			get {
				// Returns null when the player is not in the group, and the player properties then
				// throw.
				return rgroup.members.Find(r => r.id == Singleton<App>.instance.profile.id);
			}
		}

		public LeagueInfo league {
			get {
				return rgroup.divisionInfo.league;
			}
		}

		public int leagueIndex{
			get {
				return LeagueInfo.IndexByLeague(league) + 1;
			}
		}

		public float timeLeft {
			get {
				return rgroup.expiredTimer.secondsLeft;
			}
		}

		public string leagueName {
			get {
				return league.TEMP_Title;
			}
		}

		public bool isLoading {
			get {
				return rgroup == null;
			}
		}

		public string playerName {
			get {
				return rank.name;
			}
		}

		public int playerPosition {
			get {
				return rank.place;
			}
		}

		public int playerScores {
			get {
				return rank.wins;
			}
		}
	}
} // namespace Vellatix.Duels
