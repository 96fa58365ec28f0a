/*
 * Kochava controller. Init sets the app GUID and an info log level, then initialises the tracker.
 * Crate and reward purchases are both sent as a Purchase event carrying the localized price cast
 * to float, the currency code and the product id as the name.
 */
using Kochava;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Vellatix.Duels
{
	public class KochavaAnalyticsController : BaseAnalyticsController
	{
		[SerializeField] private string appGUID;
		protected override void Init()
		{
			base.Init();
			
			Tracker.Config.SetAppGuid(appGUID);
			Tracker.Config.SetLogLevel(DebugLogLevel.info);
			Tracker.Initialize();
		}

		protected override void OnCratePurchased(Product product, Crate crate)
		{
			ReportPurchase(product);
		}

		protected override void OnRewardsPurchased(Product product, Reward[] rewards)
		{
			ReportPurchase(product);
		}
		
		private void ReportPurchase(Product product)
		{
			Kochava.Event eventObj = new Kochava.Event(Kochava.EventType.Purchase);
			eventObj.price = (float)product.metadata.localizedPrice;
			eventObj.currency = product.metadata.isoCurrencyCode;
			eventObj.name = product.definition.id;
			Tracker.SendEvent(eventObj);
		}
	}
}
