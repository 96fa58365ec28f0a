/*
 * Exposes a SpecialCrateReceipt to the GUI with its store-provided price and currency, and buys it
 * through ShopController. Until the Store has data for the product, price and currency are empty
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Vellatix.Duels {
	public class SpecialCrateReceiptGUIView : GUIItemView {
		public SpecialCrateReceipt receipt {get {return GetItem<SpecialCrateReceipt>();}}
		public CrateInfo info {get {return receipt.info;}}
		/// <summary>
		/// Looked up again on every access, so price and currency follow the Store's current data.
		/// </summary>
		ProductStoreData productStoreData {get {return Store.implementation.GetProductStoreData(receipt);}}
		public GUISpriteInfo spriteInfo {get {return info.Load<GUISpriteInfo>("Sprite");}}
		public List<RarityInfo> rollingRarities {get {return receipt.rollingRarities;}}

		public string price {get {return productStoreData == null ? string.Empty : productStoreData.priceShort;}}
		public string currency {get {return productStoreData == null ? string.Empty : productStoreData.currency;}}
		public string productTitle {get {return info.GetTitle();}}
		public int amount {get {return receipt.amount;}}

		/// <summary>
		/// Goes through the Store purchase flow, unlike the key-priced crate view.
		/// </summary>
		public void Buy() {
			Singleton<ShopController>.instance.Purchase(receipt);
		}
	}
}
