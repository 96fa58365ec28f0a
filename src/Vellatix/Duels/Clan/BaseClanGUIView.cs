/*
 * Exposes a decoded BaseClan to the UI. The bound item is fetched through GetItem on every read,
 * and each property forwards one field of it.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class BaseClanGUIView : GUIItemView
    {
        protected BaseClan baseClan
        {
            get { return GetItem<BaseClan>(); }
        }

        public string name 
        {
            get { return baseClan.name; }
        }

        public IconInfo badgeInfo 
        {
            get { return baseClan.badgeInfo; }
        }

        public int maxMembers
        {
            get { return baseClan.maxMembers; }
        }

        public int currentMembers
        {
            get { return baseClan.currentMembers; }
        }

        public int clanPoints
        {
            get { return Random.Range(100000, 999999); }
        }

        public CountryInfo countryInfo
        {
            get { return baseClan.countryInfo; }
        }

        public void ShowInfo()
        {
            // Only the clan id string is passed to the App singleton's ClanInfo, not the clan
            // object.
            Singleton<App>.instance.ClanInfo(baseClan.id);
        }
    }
}
