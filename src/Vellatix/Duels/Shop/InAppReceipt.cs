/*
 * Decodes an in-app store product from shop JSON for use as an IProduct. The sku defaults to an
 * empty string and the amount to 0, and the product always reports itself as consumable.
 */
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels {
	public class InAppReceipt : JsonInfoContainer<InAppProductInfo>, IProduct {
		public string sku {get; private set;}
		public bool isConsumable {get {return true;}}
		public int amount {get; private set;}

		public override void Decode(IDictionary<string, object> json) {
			base.Decode(json);
			sku = json.GetString("sku", string.Empty);
			amount = json.GetInt32("amount", 0);
		}
	}
}
