/*
 * Exposes the bound RarityInfo's colour, and its title from GetTitle, to the UI.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class RarityInfoGUIView: GUIItemView
    {
        public RarityInfo info { get { return GetItem<RarityInfo>(); } }
        public string title { get { return info.GetTitle(); } }
        public Color color { get { return info.color; } }
    }
}
