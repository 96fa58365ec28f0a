/*
 * Database item type for countries, adding nothing to DBItem.
 */
namespace Vellatix.Duels
{
    public class CountryInfo : DBItem
    {
    }
}
