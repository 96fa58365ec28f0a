/*
 * Defines a database asset, creatable from the Unity asset menu, describing one ranking division.
 * Fields under the Server header are marked for the database, and indexInLeague is a client-only
 * position inside the league. The title property joins the league's title with that position.
 * Three nested serializable classes hold reward entries, per-stat averages and mastery averages.
 */
namespace Vellatix.Duels {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	[CreateAssetMenu(menuName = "Duels infos/Ranking/Devision", fileName = "DivisionInfo.asset")]
	public class DivisionInfo : DBItem {
		[Header("Server")]
		[DBItemMetaField] public int index = 1;
		[DBItemMetaField] public LeagueInfo league;
		[DBItemMetaField] public int playerAmount = 4;
		[DBItemMetaField] public int duration = 15;
		[DBItemMetaField] public DivisionReward[] topRewards;
		[DBItemMetaField] public int topRewardsPlaces = 5;
		[DBItemMetaField] public DivisionReward[] middleRewards;
		[DBItemMetaField] public int middleRewardsPlaces = 5;
		[DBItemMetaField] public DivisionReward[] bottomRewards;
		[DBItemMetaField] public DivisionAverageStats[] averageStats;
		[DBItemMetaField] public DivisionAverageMasteryPoints[] averageMasteryPoints;

		[Header("Client")]
		public int indexInLeague;

		public string title {
			// With a league and indexInLeague 0 this yields the league title followed by " 1";
			// with no league it yields " 1", with a leading space.
			get { return (league != null ? DBUtils.GetTitle(league) : string.Empty) + " " + (indexInLeague + 1); }
		}

		[Serializable]
		public class DivisionReward {
			[DBItemMetaField] public string type;
			[DBItemMetaField] public string reward;
		}

		[Serializable]
		public class DivisionAverageStats {
			[DBItemMetaField] public RarityInfo rarityInfo;
			[DBItemMetaField] public CharacterStatInfo statInfo;
			[DBItemMetaField] public int avgValue;
		}

		[Serializable]
		public class DivisionAverageMasteryPoints {
			[DBItemMetaField] public RarityInfo rarityInfo;
			[DBItemMetaField] public int avgValue;
		}
	}
} // namespace Vellatix.Duels
