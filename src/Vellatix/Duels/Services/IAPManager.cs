/*
 * Defines the abstract Store that concrete stores extend, plus data types that pair a Unity
 * purchasing Product with its DB metadata. A subclass does its own querying and purchasing and
 * reports back through the protected Invoke helpers. These helpers raise static events, so
 * subscribers get results from whichever implementation is running. VerifyPurchase passes the SKU,
 * receipt and payload to the game server and reduces the reply to its "verified" flag plus the
 * full JSON.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;

namespace Vellatix.Duels
{
	public class InAppProduct {
		public InAppProduct (Product product) {
			this.product = product;
			// Metadata is looked up by the store definition id, so DB items must use the same ids
			// as the purchasing catalog.
			info = DB.GetItem<InAppProductInfo>(product.definition.id);
		}
		public InAppProductInfo info { get; private set; }
		public Product product { get; private set; }
	}

	public class InAppProductInfo : DBItem {
		[DBItemMetaField]
		public CurrencyInfo currencyInfo;
		[DBItemMetaField]
		public int amount;
		[DBItemMetaField]
		public float priceUSD;
		[Header("Temp")]
		public string TEMP_title;
	}

	public class ProductStoreData {
		public string title;
		public string currency;
		public string price;
		public string priceShort;
	}
	
	public abstract class Store : MonoBehaviour, IDebuggable {
		public DebugSettings debugSettings;
		
		/// <summary>
		/// Resolved through AppModules on every access, so callers always reach the currently
		/// registered store subclass.
		/// </summary>
		public static Store implementation { get { return AppModules.GetInstance<Store>(); } }
		public static event System.Action OnStateChange;
		public static event System.Action<string> OnInitializationFail;
		public static event System.Action<string> OnPurchaseFail;
		public static event System.Action<IDictionary<string, object>> OnPurchaseSuccess;
		
		/// <summary>
		/// Only subclasses set these flags, and they raise OnStateChange after changing them so
		/// that views can re-read them.
		/// </summary>
		public virtual bool isAvailable { get; protected set; }
		public virtual bool isReady { get; protected set; }

		public abstract void QueryProducts(IEnumerable<IProduct> products);
		public abstract void Purchase(IProduct product, string payload = null);

		public abstract ProductStoreData GetProductStoreData(IProduct product);

		#region Implementation Logic

		protected void OnStateChangeInvoke() {
			CommonUtils.SafeInvoke(OnStateChange);
		}

		protected void OnInitializationFailInvoke(string error) {
			CommonUtils.SafeInvoke<string>(OnInitializationFail, error);
		}

		protected void OnPurchaseFailInvoke(string error) {
			CommonUtils.SafeInvoke<string>(OnPurchaseFail, error);
		}

		protected void OnPurchaseSuccessInvoke(IDictionary<string, object> json) {
			CommonUtils.SafeInvoke(OnPurchaseSuccess, json);
		}

		/// <summary>
		/// A reply without a "verified" key counts as failure. The callback gets the response JSON
		/// whether verification passed or failed.
		/// </summary>
		protected virtual void VerifyPurchase(string sku, string receipt, string payload, System.Action<bool, IDictionary<string, object>> result) {
			GameServer.instance.VerifyPurchase(sku, receipt, payload, response => {
				CommonUtils.SafeInvoke(result, response.json.GetBool("verified", false), response.json);
			});
		}

		#endregion

		#region Implementation of IDebuggable

		DebugSettings IDebuggable.debugSettings {
			get { return debugSettings; }
		}
		#endregion
	}
}
