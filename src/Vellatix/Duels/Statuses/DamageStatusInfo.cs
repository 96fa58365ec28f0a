/*
 * A StatusInfo subtype that adds no fields of its own.
 */
namespace Vellatix.Duels {
	public class DamageStatusInfo : StatusInfo {
		
	}
}
