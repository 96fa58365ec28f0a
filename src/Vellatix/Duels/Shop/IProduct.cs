/*
 * Contract for a product exposing its sku string and a consumable flag.
 */
namespace Vellatix.Duels {
	public interface IProduct {
		string sku {get;}
		bool isConsumable {get;}
	}
}
