/*
 * Implements the abstract store without any platform store behind it. Every product gets a fixed
 * USD 0.99 price titled by its SKU, and querying marks the store available and ready at once.
 * Purchases go straight to server verification.
 */
using System.Collections.Generic;

namespace Vellatix.Duels
{
	public class EditorStore : Store {
		#region Overrides of Store

		public override ProductStoreData GetProductStoreData(IProduct product) {
			var result = new ProductStoreData();
			result.title = product.sku;
			result.currency = "USD";
			result.price = "0.99";
			return result;
		}

		public override void QueryProducts(IEnumerable<IProduct> products) {
			isAvailable = true;
			isReady = true;
			OnStateChangeInvoke();
		}

		public override void Purchase(IProduct product, string payload = null) {
			// The receipt is a fixed literal. The outcome comes only from the server's "verified"
			// flag, which reaches the base class success or fail events.
			VerifyPurchase(product.sku, "allyourbasearebelongtous", payload, (result, json) => {
				if (result) {
					OnPurchaseSuccessInvoke(json);
				} else {
					OnPurchaseFailInvoke("Verification failed");
				}
			});
		}

		#endregion
	}
}
