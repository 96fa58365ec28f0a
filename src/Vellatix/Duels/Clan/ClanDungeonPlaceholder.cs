/*
 * Plain data item holding the level at which a clan dungeon unlocks.
 */
namespace Vellatix.Duels {
    
    
    public class ClanDungeonPlaceholder {
        
        public int lvlToUnlock;
    }
}
