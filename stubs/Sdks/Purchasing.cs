// Stand-in for Unity IAP (UnityEngine.Purchasing): lists the configured products and answers unpaid
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security { class Namespace { } }

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Pending }
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			definitions.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Always succeeds, giving every product its id as title and a fixed 0.99 USD price, where
		/// Unity IAP reads them from the store and can report OnInitializeFailed.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StoreController(listener);
			foreach (var d in builder.definitions)
				controller.products.all.Add(new Product {
					definition = d,
					metadata = new ProductMetadata { localizedTitle = d.id, localizedPriceString = "$0.99", localizedPrice = 0.99m, isoCurrencyCode = "USD" }
				});
			StoreCallbacks.Post(() => listener.OnInitialized(controller, controller));
		}
	}

	class StoreController : IStoreController, IExtensionProvider
	{
		readonly IStoreListener _listener;

		public StoreController(IStoreListener listener) { _listener = listener; }

		public ProductCollection products { get; } = new ProductCollection();

		/// <summary>
		/// No store opens: every purchase fails on a later frame, ProductUnavailable for an unknown
		/// id and PaymentDeclined otherwise, unlike a real store purchase.
		/// </summary>
		public void InitiatePurchase(string productId, string payload)
		{
			var product = products.WithID(productId);
			Debug.Log("UnityPurchasing: purchase " + productId + " (unpaid)");
			StoreCallbacks.Post(() => _listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
		}

		public void ConfirmPendingPurchase(Product product) { }
	}

	// The store answers later, on the frame loop, as the real one does.
	class StoreCallbacks : MonoBehaviour
	{
		static readonly Queue<Action> _pending = new Queue<Action>();
		static StoreCallbacks _instance;

		public static void Post(Action action)
		{
			_pending.Enqueue(action);
			if (_instance == null) {
				var go = new GameObject("@UnityPurchasing");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<StoreCallbacks>();
			}
		}

		void Update()
		{
			while (_pending.Count > 0)
				_pending.Dequeue()();
		}
	}
}
