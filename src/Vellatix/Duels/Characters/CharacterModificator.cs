/*
 * Base for character modifiers: it holds a RarityInfo exposed as type, and Apply and Compare do
 * nothing unless overridden.
 */
namespace Vellatix.Duels
{
    public abstract class CharacterModificator : ICharacterModificator
    {
        protected RarityInfo _type;
        
        public RarityInfo type { get { return _type; } }

        public virtual void Apply(Character character)
        {
        }

        public virtual void Compare(Character character)
        {
        }
    }
}
