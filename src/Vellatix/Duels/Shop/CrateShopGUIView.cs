/*
 * Exposes a CrateReceipt's data to the shop GUI and starts a key-priced crate purchase. Buy only
 * opens the crate details screen when the inventory has room. BuyCrate passes the crate's info
 * name to App to carry out the purchase.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Vellatix.Duels {
	public class CrateShopGUIView : GUIItemView {
		public CrateReceipt receipt {get {return GetItem<CrateReceipt>();}}
		public CrateInfo info {get {return receipt.info;}}
		public GUISpriteInfo spriteInfo {get {return info.Load<GUISpriteInfo>("Sprite");}}
		public List<RarityInfo> rollingRarities {get {return receipt.rollingRarities;}}

		/// <summary>
		/// The integer key price from the receipt is returned as a float.
		/// </summary>
		public float priceKeys {get {return receipt.price;}}
		public string productTitle {get {return info.GetTitle();}}
		public int amount {get {return receipt.amount;}}

		public void Buy() {
			if (Singleton<App>.instance.profile.inventory.canAddItems) {
				Singleton<GUIGame>.instance.ShowCrateDetails(receipt);
			} else {
				// The warning gets an empty callback, so dismissing it does nothing further.
				Singleton<GUIGame>.instance.ShowWarning("You reached items limit and cant get more", () => {});
			}
		}

		public void BuyCrate() {
			Singleton<App>.instance.BuyCrate(receipt.info.name);
		}
	}
}
