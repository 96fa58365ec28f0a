/*
 * Shows a storage placeholder. text is "Empty" for an empty slot and otherwise gives the unlock
 * level; for example, lvlToUnlock 5 gives "Level 5".
 */
namespace Vellatix.Duels
{
    public class ClanCharacterPartPlaceholderGUIView: GUIItemView
    {
        protected ClanCharacterPartPlaceholder item
        {
            get { return GetItem<ClanCharacterPartPlaceholder>(); }
        }
        
        public string text
        {
            get { return item.isEmpty ? "Empty" : string.Format("Level {0}", item.lvlToUnlock);}
        }

        public int levelToUnlock
        {
            get { return item.lvlToUnlock; }
        }
    }
}
