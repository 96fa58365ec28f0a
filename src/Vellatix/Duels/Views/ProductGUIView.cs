/*
 * Wraps an in-app receipt for display and purchase. Price and currency come from the store
 * implementation's product data and are empty strings when it has none, while priceUSD comes from
 * the product info. Buy passes the receipt to the shop controller.
 */
using UnityEngine;

namespace Vellatix.Duels
{
    public class ProductGUIView : GUIItemView
    {
        public InAppReceipt receipt
        { get { return GetItem<InAppReceipt>(); } }
        public InAppProductInfo info
        { get { return receipt.info; } }
        /// <summary>
        /// Looked up again on every read, so price and currency reflect the store's current data.
        /// </summary>
        private ProductStoreData productStoreData
        { get { return Store.implementation.GetProductStoreData(receipt); } }

        public int amount
        { get { return receipt.amount; } }

        public float priceUSD
        { get { return receipt.info.priceUSD; } }
        public string price
        { get { return productStoreData == null ? string.Empty : productStoreData.priceShort; } }
        public string currency
        { get { return productStoreData == null ? string.Empty : productStoreData.currency; } }

        public string productTitle
        { get { return receipt.info.TEMP_title; } }

        public void Buy()
        {
            ShopController.instance.Purchase(receipt);
        }
    }
}
