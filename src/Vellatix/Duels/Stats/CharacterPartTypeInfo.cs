/*
 * Database item used as the type of a part definition; it adds no fields.
 */
namespace Vellatix.Duels
{
    public class CharacterPartTypeInfo : DBItem
    {
    }
}
