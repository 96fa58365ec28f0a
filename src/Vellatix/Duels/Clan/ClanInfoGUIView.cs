/*
 * Read-only card for a Clan item that shows its name, badge and members, with a Join action that
 * sends the clan's id to App.JoinClan.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class ClanInfoGUIView : GUIItemView
    {
        private Clan clan
        {
            get { return GetItem<Clan>(); }
        }

        public string name
        {
            get { return clan.name; }
        }

        public IconInfo badgeInfo
        {
            get { return clan.badgeInfo; }
        }

        public List<ClanMember> members
        {
            get { return clan.members; }
        }

        public void Join()
        {
            Singleton<App>.instance.JoinClan(clan.id);
        }
    }
}
