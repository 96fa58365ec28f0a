/*
 * Memberless interface; types take part only by implementing it.
 */
namespace Vellatix.Duels
{
    public interface ICharacterModificator
    {
    }
}
