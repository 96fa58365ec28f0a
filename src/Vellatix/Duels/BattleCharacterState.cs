/*
 * Battle character states; Ready is zero and therefore the default value.
 */
namespace Vellatix.Duels
{
    public enum BattleCharacterState
    {
        Ready,
        Convergencing
    }
}
