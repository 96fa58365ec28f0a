/*
 * Exposes a RankingGroup to the UI. The sorted members are split into top, middle and bottom
 * reward tiers with their rewards, alongside league and division numbers, time left, and the
 * logged-in player's own entry. The slices follow the place counts decoded by RankingGroup, and
 * stage reports which slice holds the player.
 */
using System.Linq;
namespace Vellatix.Duels {
	using System.Collections.Generic;
	using System;
	using Vellatix.Json;
	using UnityEngine;

	public class RankingGroupGUIView : GUIItemView {
		private RankingGroup rgroup {
			get {
				return GetItem<RankingGroup>();
			}
		}

		private Rank rank {
			get {
				return rgroup.members.Find(r => r.id ==  Singleton<App>.instance.profile.id);
			}
		}

		public List<Rank> top5ranks {
			get {
				// GetRange throws if members holds fewer entries than the requested slice, so
				// members must cover every tier's places.
				return rgroup.members.GetRange(0, rgroup.topRewardPlaces);
			}
		}

		public List<Rank> top10ranks {
			get {
				return rgroup.members.GetRange(rgroup.topRewardPlaces, rgroup.middleRewardPlaces);
			}
		}

		public List<Rank> top15ranks {
			get {
				// Starts after the top and middle places: with 5 and 5, it begins at index 10.
				return rgroup.members.GetRange(rgroup.topRewardPlaces + rgroup.middleRewardPlaces, rgroup.bottomRewardPlaces);
			}
		}

		public LeagueInfo league {
			get {
				return rgroup.divisionInfo.league;
			}
		}

		/// <summary>
		/// Gives the division's one-based position in its league.
		/// </summary>
		public int divisionsStars {
			get {
				return rgroup.divisionInfo.indexInLeague+1;
			}
		}

		public int leagueIndex {
			get {
				return LeagueInfo.IndexByLeague(league)+1;
			}
		}

		public int prevLeagueIndex {
			get {
				return leagueIndex-1;
			}
		}

		public int nextLeagueIndex {
			get {
				return leagueIndex+1;
			}
		}

		public int nextNextLeagueIndex {
			get {
				return leagueIndex+2;
			}
		}

		public float timeLeft {
			get {
				return rgroup.expiredTimer.secondsLeft;
			}
		}

		public string leagueName {
			get {
				return rgroup.divisionInfo.title;
			}
		}

		public List<Reward> rewards5 {
			get {
				return rgroup.topRewards;
			}
		}

		public List<Reward> rewards10 {
			get {
				return rgroup.middleRewards;
			}
		}

		public List<Reward> rewards15 {
			get {
				return rgroup.bottomRewards;
			}
		}

		public int stage
		{
			get
			{
				// A player in neither the top nor the middle slice gets stage 3, including one who
				// is absent from the group.
				if (
					top5ranks.Where(r => String.Equals(Singleton<App>.instance.profile.id, r.id)).Any())
				{
					return 1;
				}
				else if (
					top10ranks.Where(r => String.Equals(Singleton<App>.instance.profile.id, r.id)).Any())
				{
					return 2;
				}
				else
				{
					return 3;
				}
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
		public bool isFirstLeague
		{
			get
			{
				return league.index == 0;
			}
		}
		public bool isLastLeague
		{
			get
			{
				return league.nextLeague == null;
			}
		}
		public bool isHavePrevAndNextLeague{
			get{
				return !isFirstLeague && !isLastLeague;
			}
		}

		/// <summary>
		/// Builds count sample rewards through Reward.ByType. Item 1 is a MasteryPoint, item 2 a
		/// Relegation naming a random league, and every other item a Key with an amount from 0 to
		/// 98. The integer Random.Range excludes its maximum, so 99 never occurs.
		/// </summary>
		private List<Reward> MakeTestReward( int count )
		{
			var r = new List<Reward>();
			for ( var i = 0; i < count; ++i )
			{
				var hash = new Dictionary<string, object>();
				if ( i == 1 )
				{
					hash.Add( "type", "MasteryPoint" );
				}
				else if ( i == 2 )
				{
					hash.Add( "type", "Relegation" );
					hash.Add( "reward", ArrayUtils.RandomItem( DB.GetItems<LeagueInfo>() ).name );
				}
				else
				{
					hash.Add( "type", "Key" );
					hash.Add( "reward", UnityEngine.Random.Range( 0, 99 ) );
				}
				r.Add( Reward.ByType(hash));
			}
			return r;
		}
	}
} // namespace Vellatix.Duels
