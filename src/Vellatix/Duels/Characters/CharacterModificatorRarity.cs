/*
 * A database item type that adds no members to DBItem.
 */
namespace Vellatix.Duels
{
    public class CharacterModificatorRarity : DBItem
    {
    }
}
