/*
 * Clan search panel whose item is a list of suggested clans. It reports whether that list is
 * non-empty and opens the clan creation screen.
 */
using System.Collections.Generic;

namespace Vellatix.Duels
{
    public class ClanSearchFrameGUIView : GUIItemView
    {
        public List<BaseClan> suggestedClans
        {
            get { return GetItem<List<BaseClan>>(); }
        }

        public bool suggestedListHaveItems
        {
            get { return suggestedClans.Count > 0; }
        }

        public void Create()
        {
            Singleton<GUIGame>.instance.ShowClanCreateScreen();
        }
    }
}
