/*
 * Presents a stored clan part in the UI by chaining item to part, then to the part's static info,
 * its action's info and its rarity colour. Compare opens the part comparison popup from the
 * GUIGame singleton with this part as its argument.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class ClanCharacterPartGUIView : GUIItemView
    {
        private ClanCharacterPart item
        {
            get { return GetItem<ClanCharacterPart>(); }
        }

        public CharacterPart part
        {
            get { return item.part; }
        }

        public CharacterPartInfo info
        {
            get { return part.info; }
        }

        public BattleActionInfo battleActionInfo 
        { 
            get { return part.action.info; }
        }

        public Color rarityColor 
        { 
            get { return part.rarity.color; }
        }

        public void Compare()
        {
            GUIPopups.instance.Show(Singleton<GUIGame>.instance.characterPartComparePopup, ShowOptions.None, part);
        }
    }
}
