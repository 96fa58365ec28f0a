/*
 * Game of Whales controller. Init initialises the SDK for the current store. Crate purchases and
 * reward purchases are reported the same way, as an in-app purchase with the product id, the
 * localized price cast to float, the currency code, the transaction id and the receipt.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Vellatix.Duels
{
	public class GOWAnalyticsController : BaseAnalyticsController
	{
		protected override void Init()
		{
			base.Init();
			
			GameOfWhales.Init(GameOfWhales.GetCurrentStore());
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
            GameOfWhales.Instance.InAppPurchased(product.definition.id, (float)product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.transactionID, product.receipt);            
        }
	}
}
