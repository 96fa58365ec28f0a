/*
 * Decodes one crate offer from the shop JSON. The base container first resolves the crate info.
 * Price and amount then default to 0 when absent, and the "rollingRarities" entries are resolved
 * to rarity items held in a list.
 */
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels {
	public class CrateReceipt : JsonInfoContainer<CrateInfo> {
		public int price {get; private set;}
		public int amount {get; private set;}
		public List<RarityInfo> rollingRarities {get; private set;}

		public override void Decode(IDictionary<string, object> json) {
			base.Decode(json);
			price = json.GetInt32("price", 0);
			amount = json.GetInt32("amount", 0);
			Debug.Log(json.ToString());
			rollingRarities = json.GetDBItems<RarityInfo>("rollingRarities").ToList();
		}

	}
}
