/*
 * Battle value categories; Attack is an alias equal to Offensive.
 */
namespace Vellatix.Duels
{
    public enum BattleValueType
    {
        Offensive,
        Defensive,
        Attack = Offensive
    }
}
