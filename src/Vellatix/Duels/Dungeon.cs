/*
 * Wraps a DungeonInfo database item, set once at construction.
 */
namespace Vellatix.Duels
{
    public class Dungeon
    {
        public DungeonInfo info { get; private set; }

        public Dungeon(DungeonInfo info)
        {
            this.info = info;
        }
    }
}
