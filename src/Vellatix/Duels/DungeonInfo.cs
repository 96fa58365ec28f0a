/*
 * Database item naming the character that acts as the dungeon's boss.
 */
namespace Vellatix.Duels
{
    public class DungeonInfo : DBItem
    {
        public CharacterInfo bossCharacter;
    }
}
