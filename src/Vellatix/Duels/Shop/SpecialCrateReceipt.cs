/*
 * Decodes the special crate offer, which is bought through the Store rather than with keys. It
 * carries a store sku that defaults to empty, an amount that defaults to 0, and the rolling
 * rarities resolved to rarity items. It always reports itself as consumable.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;

namespace Vellatix.Duels {
	public class SpecialCrateReceipt : JsonInfoContainer<CrateInfo>, IProduct {
		public string sku {get; private set;}
		public bool isConsumable {get {return true;}}
		public int amount {get; private set;}
		public List<RarityInfo> rollingRarities {get; private set;}

		public override void Decode(IDictionary<string, object> json) {
			base.Decode(json);
			sku = json.GetString("sku", string.Empty);
			amount = json.GetInt32("amount", 0);
			rollingRarities = json.GetDBItems<RarityInfo>("rollingRarities").ToList();
		}
	}
}
