/*
 * Adapts Unity IAP to the game's Store base. QueryProducts registers each non-null product's SKU
 * and initializes purchasing, and the callbacks then set availability or report a failure message.
 * ProcessPurchase keeps each purchase pending until VerifyPurchase answers. It then confirms the
 * purchase and raises the success events, or reports failure.
 */
namespace Vellatix.Duels {

	using UnityEngine;
	using UnityEngine.Purchasing;
	using System;
	using System.Collections.Generic;
	using Vellatix.Json;

	public class UnityIAPStore : Store, IStoreListener {
		public static event Action<Product, IDictionary<string, object>> OnProductPurchaseSucess;
		
		private IStoreController _controller;
		private IExtensionProvider _extensions;

		public UnityIAPStore() {}

		public override void QueryProducts(IEnumerable<IProduct> products) {
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach (var product in products.SelectNotNull()) {
				// A consumable flag maps to Unity's Consumable type, and anything else to
				// NonConsumable.
				var type = product.isConsumable ? ProductType.Consumable : ProductType.NonConsumable;
				builder.AddProduct(product.sku, type);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		public override void Purchase(IProduct product, string payload = null) {
			// OnInitialized must have run, since _controller is set only there. A null payload is
			// sent as an empty string.
			_controller.InitiatePurchase(product.sku, payload ?? string.Empty);
		}

		public override ProductStoreData GetProductStoreData(IProduct product) {
			var storeProduct = _controller.products.WithID(product.sku);
			// When the store does not know the SKU, fixed values are returned with the SKU as the
			// title.
			return (storeProduct != null) ? 
				new ProductStoreData {
					title = storeProduct.metadata.localizedTitle,
					currency = storeProduct.metadata.isoCurrencyCode,
					price = storeProduct.metadata.localizedPriceString,
					priceShort = storeProduct.metadata.localizedPrice.ToString()
				} :
				new ProductStoreData {
					title = product.sku,
					currency = "USD",
					price = "0.99",
					priceShort = "0.99"
				};
		}

		#region IStoreListener
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
			_controller = controller;
			_extensions = extensions;
			isAvailable = true;
			isReady = true;
		}

		public void OnInitializeFailed(InitializationFailureReason error) {
			isAvailable = false;
			isReady = false;
			var message = "Unknown error";
			// Reasons not listed keep the "Unknown error" message.
			switch (error) {
			case InitializationFailureReason.AppNotKnown:
				message = "Unknown app";
				break;
			case InitializationFailureReason.NoProductsAvailable:
				message = "No products available";
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				message = "Purchasing unavailable";
				break;
			}
			OnInitializationFailInvoke(message);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
			var purchasedProduct = e.purchasedProduct;
			DebuggableUtils.LogFormat(this, "Purchased product receipt: {0}", purchasedProduct.receipt);
			DebuggableUtils.LogFormat(this, "Purchased product transaction id: {0}", purchasedProduct.transactionID);
			var receipt = Hash.FromString(purchasedProduct.receipt);
			VerifyPurchase(purchasedProduct.definition.id, purchasedProduct.receipt, purchasedProduct.receipt, delegate (bool result, IDictionary<string, object> json) {
				if (result) {
					_controller.ConfirmPendingPurchase(purchasedProduct);
					OnPurchaseSuccessInvoke(json);
					OnProductPurchaseSucess(purchasedProduct, json);
				} else {
					OnPurchaseFailInvoke("Verification failed");
				}
			});
			// Returning Pending keeps the transaction open. ConfirmPendingPurchase in the callback
			// completes it only after verification succeeds, so an unverified purchase is never
			// confirmed here.
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
			// The name of the failure reason's enum value becomes the message.
			OnPurchaseFailInvoke(p.ToString());
		}
		#endregion
	}
} // namespace Vellatix.Duels
