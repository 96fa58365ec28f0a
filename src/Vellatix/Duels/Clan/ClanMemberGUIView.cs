/*
 * Row view for one ClanMember that shows name and role, colors leaders differently and opens
 * player details by member id. Its score figures are drawn at random on each read.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class ClanMemberGUIView : GUIItemView
    {
        [SerializeField]
        private Color _memberColor;

        [SerializeField]
        private Color _leaderColor;

        protected ClanMember clanMember
        {
            get { return GetItem<ClanMember>(); }
        }

        public string name
        {
            get { return clanMember.name; }
        }

        public string role
        {
            get { return clanMember.role; }
        }

        public Color roleColor
        {
            // Case-insensitive, so "Leader" or "LEADER" gets the leader color and any other role
            // gets the member color.
            get { return role.ToLower() == "leader" ? _leaderColor : _memberColor; }
        }

        public string scoreString
        {
            get
            {
                // "###,###" adds group separators, so 12345 shows as 12,345 using the current
                // culture's separator.
                return string.Format("{0:###,###}", Random.Range(1000, 99999));
            }
        }

        public int donated
        {
            get
            {
                return Random.Range(1000, 99999);
            }
        }

        public int score2
        {
            get
            {
                return Random.Range(1,99);
            }
        }

        public void ShowDetails()
        {
            Singleton<App>.instance.PlayerDetails(clanMember.id);
        }
    }
}
