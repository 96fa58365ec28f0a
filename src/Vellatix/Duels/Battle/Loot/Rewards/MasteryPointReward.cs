/*
 * Reward type with no fields of its own; only the base Decode applies.
 */
namespace Vellatix.Duels
{
    public class MasteryPointReward : Reward
    {
    }
}
