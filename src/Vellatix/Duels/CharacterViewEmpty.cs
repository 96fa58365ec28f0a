/*
 * Variant whose UpdateView does nothing, so character changes never rebuild the hierarchy.
 */
namespace Vellatix.Duels
{
	public class CharacterViewEmpty : CharacterView
	{
		protected override void UpdateView()
		{
		}
	}
}
