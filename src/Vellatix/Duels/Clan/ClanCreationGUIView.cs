/*
 * Clan creation form. On show it loads every badge and country from the DB, and the player can
 * cycle through each list with wrap-around. Create sends the typed name with the chosen badge and
 * country to App.CreateClan.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class ClanCreationGUIView : GUIView
    {
        private List<IconInfo> badges = new List<IconInfo>();
        private List<CountryInfo> countries = new List<CountryInfo>();

        protected override void OnShow()
        {
            badges = DB.GetItems<IconInfo>().ToList();
            countries = DB.GetItems<CountryInfo>().ToList();
        }

        public IconInfo badgeIconInfo
        {
            get { return badges[badgeIndex]; }
        }

        public CountryInfo countryIconInfo
        {
            get { return countries[countryIndex]; }
        }

        public void NextBadge()
        {
            // Wraps past the end: with 3 badges, index 2 becomes 3 and then 0.
            badgeIndex++;

            if (badgeIndex >= badges.Count)
                badgeIndex = 0;

            Refresh();
        }

        public void PrevBadge()
        {
            // Wraps before the start: with 3 badges, index 0 becomes 2; with an empty list it
            // stays at -1 and badgeIconInfo throws.
            badgeIndex--;

            if (badgeIndex < 0)
                badgeIndex = badges.Count - 1;

            Refresh();
        }

        public void NextCountry()
        {
            countryIndex++;

            if (countryIndex >= countries.Count)
                countryIndex = 0;

            Refresh();
        }

        public void PrevCountry()
        {
            countryIndex--;

            if (countryIndex < 0)
                countryIndex = countries.Count - 1;

            Refresh();
        }

        public void Create()
        {
            Singleton<App>.instance.CreateClan(clanNameInputField.text, badgeIconInfo, countryIconInfo);
        }

        [SerializeField]
        private InputField clanNameInputField;

        /// <summary>
        /// Not reset in OnShow, so the last choice carries over to the next showing.
        /// </summary>
        private int badgeIndex;
        private int countryIndex;
    }
}
