/*
 * Shows a dungeon slot's unlock level by casting its item, which throws if the item is another
 * type.
 */
namespace Vellatix.Duels
{
    public class ClanDungeonPlaceholderGUIView : GUIItemView
    {
        public ClanDungeonPlaceholder placeholderItem
        {
            get { return (ClanDungeonPlaceholder) item; }
        }

        public int lvlToUnlock
        {
            get { return placeholderItem.lvlToUnlock; }
        }
    }
}
