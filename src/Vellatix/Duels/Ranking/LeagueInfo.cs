/*
 * Database asset for a league: it links to the next league and carries a numeric index and a
 * temporary title.
 */
namespace Vellatix.Duels {
	using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

	[CreateAssetMenu(menuName = "Duels infos/Ranking/League", fileName = "LeagueInfo.asset")]
	public class LeagueInfo : DBItem {
		[DBItemMetaField] public LeagueInfo nextLeague;
		[DBItemMetaField] public int index = 1;
		[Header("Temp")]
		public string TEMP_Title;

        /// <summary>
        /// Throws on a null league, and callers add one for display.
        /// </summary>
        public static int IndexByLeague(LeagueInfo info) {
            return info.index;
        }
	}
} // namespace Vellatix.Duels
