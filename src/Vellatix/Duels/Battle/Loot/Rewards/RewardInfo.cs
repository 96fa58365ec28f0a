/*
 * Empty database item type for rewards, adding nothing to DBItem.
 */
namespace Vellatix.Duels
{
    public class RewardInfo : DBItem
    {
    }
}
