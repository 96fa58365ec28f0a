/*
 * Exposes a RankBase item to the UI as display values. Stored indices become one-based numbers,
 * and name, wins, active flag, time left and division data pass through unchanged.
 */
namespace Vellatix.Duels
{
    public class RankBaseGUIView : GUIItemView
    {
        private RankBase rank
        {
            get
            {
                return GetItem<RankBase>();
            }
        }

        public string playerName
        {
            get
            {
                return rank.name;
            }
        }
        public int place
        {
            get
            {
                // Adds one, so a stored place of 0 shows as 1.
                return rank.place+1;
            }
        }

        public bool isActive
        {
            get
            {
                return rank.isActive;
            }
        }

        public int wins
        {
            get
            {
                return rank.wins;
            }
        }

        public float secondsLeft
        {
            get
            {
                return rank.expiredTimer.secondsLeft;
            }
        }
       
        public int leagueNumber
        {
            get
            {
                // Uses the division's index, so a division index of 2 shows as 3.
                return rank.division.index + 1;
            }
        }
        public DivisionInfo division
        {
            get
            {
                return rank.division;
            }
        }
        public LeagueInfo league
        {
            get
            {
                return division.league;
            }
        }
        public int divisionLeagueIndex
        {
            get
            {
                // Gives the one-based position within the league: indexInLeague 0 shows as 1.
                return division.indexInLeague + 1;
            }
		}
    }
}
