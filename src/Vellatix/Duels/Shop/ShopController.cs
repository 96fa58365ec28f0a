/*
 * Holds the shop catalogue decoded from server JSON and runs store purchases. Init decodes the
 * crates, the in-app products and the special crate. It then asks the Store to query the in-apps
 * together with the special crate, and raises OnRefresh. Purchase shows a loading overlay. The
 * Store's static success and fail events, subscribed only while this component is enabled, hide
 * the overlay and show rewards or an error.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;

namespace Vellatix.Duels {

	public class ShopController : Singleton<ShopController> {
/// <summary>
/// Static event raised at the end of every Init, so listeners rebuild their shop views from the new
/// lists.
/// </summary>
public static event System.Action OnRefresh;
		public bool isReady {get; private set;}
		public SpecialCrateReceipt specialCrateReceipt {get; private set;}
		public List<CrateReceipt> crateReceipts {get; private set;}
		public List<InAppReceipt> inAppReceipts {get; private set;}

		Store store;

		void Start() {
			// The Store is fetched in Start, so Init and Purchase depend on Start having run
			// first.
			store = AppModules.GetInstance<Store>();
		}

		void OnEnable() {
			Store.OnPurchaseSuccess += OnPurchaseSuccess;
			Store.OnPurchaseFail += OnPurchaseFail;
		}

		void OnDisable() {
			Store.OnPurchaseSuccess -= OnPurchaseSuccess;
			Store.OnPurchaseFail -= OnPurchaseFail;
		}

		protected override ShopController GetThis() {
			return this;
		}

		public void Init(IDictionary<string, object> json) {
			crateReceipts = json.GetDecodings<CrateReceipt>("crates").ToList();
			inAppReceipts = json.GetDecodings<InAppReceipt>("inapps").ToList();
			specialCrateReceipt = json.GetDecoding<SpecialCrateReceipt>("specialCrate");
			List<IProduct> products = new List<IProduct>();
			products.AddRange(inAppReceipts.Cast<IProduct>());
			// The special crate is queried together with the in-app products because it is also
			// bought through the Store.
			products.Add(specialCrateReceipt);
			InitPurchases(products);
			OnRefresh.SafeInvoke();
		}

		void InitPurchases(List<IProduct> products) {			
			// If Init runs before Start has set the store, no products are queried for that
			// catalogue.
			if(store != null && products != null) {
				store.QueryProducts(products);
			}
		}

		void OnPurchasesStateChanged() {
		}

		/// <summary>
		/// Needs the store to be set. The loading overlay stays up until one of the Store events
		/// hides it.
		/// </summary>
		public void Purchase(IProduct product) {
			store.Purchase(product);
			Singleton<GUIGame>.instance.ShowLoadingOverlay();
		}

		void OnPurchaseSuccess(IDictionary<string, object> json) {
			Singleton<GUIGame>.instance.HideLoadingOverlay();
			// A "crate" entry takes precedence over "rewards". With neither present, only the
			// overlay is hidden.
			if(json.ContainsKey("crate")) {
				Singleton<GUIGame>.instance.ShowRewardsScreen(json.GetDecoding<Crate>("crate"));
			}
			else if(json.ContainsKey("rewards")) {
				Singleton<GUIGame>.instance.ShowRewardsScreen(Reward.GetRewardDecodings(json, "rewards").ToList());
			}
		}

		void OnPurchaseFail(string reason) {
			Singleton<GUIGame>.instance.HideLoadingOverlay();
			// A user cancellation closes quietly. Any other reason is shown as an error.
			if(reason != "UserCancelled") {
				Singleton<GUIGame>.instance.ShowErrorOverlay(reason);
			}
		}
	}
}
