/*
 * Builds one JSON POST request per game-server action and hands it to the inherited Post, which
 * sends it in a coroutine and later passes a GameServerResponse to the caller's callback. Each
 * method puts its arguments into a dictionary under the key names the server reads, wraps them
 * with a path in a GameServerRequest, and returns at once, before any reply. Requests built
 * without a body add identity fields themselves. Requests built with a dictionary get the current
 * profile id added, so those calls need a loaded profile. Every call is virtual, so a subclass can
 * replace any single endpoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels {

	public class GameServer : GameServerBase {

		public static GameServer instance {get; private set;}

		/// <summary>
		/// The first GameServer to wake becomes the shared instance. Any later copy destroys its
		/// whole GameObject, not only this component, so nothing else should live on that object.
		/// </summary>
		void Awake() {
			if(instance == null) {
				instance = this;
			}
			else {
				GameObject.Destroy(gameObject);
			}
		}

		/// <summary>
		/// Uses the bodyless request constructor, so with no profile loaded yet the request carries
		/// the device identifier, bundle, version and platform instead of a profile id.
		/// </summary>
		public virtual void Login(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/general/login"), onResponse);
		}

		/// <summary>
		/// Sends the device identifier as a one-element "ids" array. The dictionary constructor
		/// also adds "id" from the loaded profile, so both identities travel together.
		/// </summary>
		public virtual void CompleteTutorial(string name, string partId, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"name", name },
				{"partId", partId},
				{"ids", new string[]{Singleton<App>.instance.profileIdentifier} }
			};
			Post(new GameServerRequest("/general/tutorial/complete", json), onResponse);
		}

		public virtual void RenameCharacter(string name, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"name", name }
			};
			Post(new GameServerRequest("/profiles/rename", json), onResponse);
		}

		public virtual void RegisterFacebook(string facebookId, string name, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"facebookId", facebookId },
				{"name", name }
			};
			Post(new GameServerRequest("/profiles/registerFacebook", json), onResponse);
		}

		/// <summary>
		/// The receipt goes under the key "info" here, while Buy sends its receipt under "receipt".
		/// Keep each key as the endpoint expects.
		/// </summary>
		public virtual void BuyCrate(string receipt, System.Action<GameServerResponse> onResponse) {
			IDictionary<string,object> json = new Dictionary<string, object>() {
				{"info", receipt}
			};

			Post(new GameServerRequest("/crates/buy", json), onResponse);
		}

		public virtual void BuyActionCrate(System.Action<GameServerResponse> onResponse){
			Post(new GameServerRequest("/crates/action/buy"), onResponse);
		}

		public virtual void OpenCrate(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/crates/open"), onResponse);
		}

		public virtual void RandomBattle(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/battle/random"), onResponse);
		}

		/// <summary>
		/// With reroll true the server is asked for a different opponent. With false it is asked
		/// for the current one.
		/// </summary>
		public virtual void Opponent(bool reroll, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"reroll", reroll},
			};
			Post(new GameServerRequest("/battle/opponent", json), onResponse);
		}

		public virtual void LootBattle(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/battle/loot"), onResponse);
		}

		/// <summary>
		/// The amount is sent unchecked, so any range limit is left to the server.
		/// </summary>
		public virtual void MassBattle(int amount, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {{"amount", amount}};
			Post(new GameServerRequest("/battle/mass", json), onResponse);
		}

		public virtual void RankedBattle(string groupId, string enemyId, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"enemyId", enemyId},
				{"groupId", groupId},
			};
			Post(new GameServerRequest("/battle/ranked", json), onResponse);
		}

		/// <summary>
		/// The lootCrate flag is forwarded as given when the random battle is closed.
		/// </summary>
		public virtual void CompleteRandomBattle(bool lootCrate, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"lootCrate", lootCrate},
			};
			Post(new GameServerRequest("/battle/random/complete", json), onResponse);
		}

		public virtual void CompleteRankedBattle(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/battle/ranked/complete"), onResponse);
		}

		/// <summary>
		/// The crate is applied to the part whose id is sent under "partId".
		/// </summary>
		public virtual void ApplyCrate(string id, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"partId", id}
			};
			Post(new GameServerRequest("/crates/apply", json), onResponse);
		}

		public virtual void CancelCrate(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/crates/cancel"), onResponse);
		}

		public virtual void Buy(string receipt, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"receipt", receipt}
			};
			Post(new GameServerRequest("/shop/buy", json), onResponse);
		}

		public virtual void RankingGroup(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/ranking/group"), onResponse);
		}

		public virtual void RankBase(System.Action<GameServerResponse> onResponse) {
			Post(new GameServerRequest("/ranking/info"), onResponse);
		}

		public virtual void Clan(System.Action<GameServerResponse> onResponse){
			Post(new GameServerRequest("/clan"), onResponse);
		}

		public virtual void ClanInfo(string clanId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"clanId", clanId}
			};
			Post(new GameServerRequest("/clan/info", json), onResponse);
		}

		public virtual void WriteToClan(string text, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"msg", text}
			};
			Post(new GameServerRequest("/clan/write", json), onResponse);
		}

		public virtual void SendPartToClan(string id, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"partId", id}
			};
			Post(new GameServerRequest("/clan/brag", json), onResponse);
		}

		/// <summary>
		/// Only the asset names of the badge and country are sent, so both infos must be non-null.
		/// Create and join post under "/clans/", while the other clan calls use "/clan/".
		/// </summary>
		public virtual void CreateClan(string name, IconInfo badgeInfo, CountryInfo countryInfo, System.Action<GameServerResponse> onResponse) {
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"name", name},
				{"badgeInfo", badgeInfo.name},
				{"countryInfo", countryInfo.name},
			};
			Post(new GameServerRequest("/clans/create", json), onResponse);
		}

		public virtual void JoinClan(string clanId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"clanId", clanId},
			};
			Post(new GameServerRequest("/clans/join", json), onResponse);
		}

		/// <summary>
		/// The clan id is sent here, though joining and leaving post to different path prefixes.
		/// </summary>
		public virtual void LeaveClan(string clanId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"clanId", clanId}
			};
			Post(new GameServerRequest("/clan/leave", json), onResponse);
		}

		public virtual void PlayerDetails(string playerId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"playerId", playerId}
			};
			Post(new GameServerRequest("/profiles/details", json), onResponse);
		}

		/// <summary>
		/// Taking a part from storage posts to the clan exchange endpoint with that part id.
		/// </summary>
		public virtual void GetFromStorage(string partId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"partId", partId}
			};
			Post(new GameServerRequest("/clan/exchange", json), onResponse);
		}

		/// <summary>
		/// Each item encodes itself into a fresh dictionary. The array keeps the given order, which
		/// is the new order the server receives. A null array throws inside Select before anything
		/// is sent.
		/// </summary>
		public virtual void RearrangeActions(BattleActionOrderItem[] rearrangedActions, System.Action<GameServerResponse> onResponse){
			Dictionary<string, object>[] actionsJson = rearrangedActions.Select(a => {
				var aDict = new Dictionary<string, object>();
				a.Encode(aDict);
				return aDict;
			}).ToArray();
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"actions", actionsJson }
			};
			Post(new GameServerRequest("/actions/rearrange", json), onResponse);
		}

		/// <summary>
		/// Both actions are identified by info name, sent as "oldId" and "newId".
		/// </summary>
		public virtual void ReplaceAction(string oldActionInfoName, string newActionInfoName, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"oldId", oldActionInfoName},
				{"newId", newActionInfoName}
			};
			Post(new GameServerRequest("/actions/replace", json), onResponse);
		}

		public virtual void LevelUpAction(string info, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"info", info}
			};
			Post(new GameServerRequest("/actions/levelup", json), onResponse);
		}

		/// <summary>
		/// Each mastery encodes itself the same way as the actions in RearrangeActions. The server
		/// receives the full list to verify, not just the changes.
		/// </summary>
		public virtual void VerifyMasteriesChange(List<Mastery> masteries, System.Action<GameServerResponse> onResponse){
			Dictionary<string, object>[] jsonMasteries = masteries.Select(m => {
				Dictionary<string,object> d = new Dictionary<string, object>();
				m.Encode(d);
				return d;
			}).ToArray();
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"masteries", jsonMasteries}
			};
			Post(new GameServerRequest("/masteries/change", json), onResponse);
		}

		public virtual void VerifyEquip(string partId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"partId", partId}
			};
			Post(new GameServerRequest("/inventory/equip", json), onResponse);
		}

		public virtual void VerifyDisassemble(string partId, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"partId", partId}
			};
			Post(new GameServerRequest("/inventory/disassemble", json), onResponse);
		}

		/// <summary>
		/// The store sku, receipt and payload are forwarded unchanged for server-side verification.
		/// </summary>
		public virtual void VerifyPurchase(string sku, string receipt, string payload, System.Action<GameServerResponse> onResponse){
			IDictionary<string, object> json = new Dictionary<string, object>() {
				{"sku", sku},
				{"receipt", receipt},
				{"payload", payload}
			};
			Post(new GameServerRequest("/shop/verify", json), onResponse);
		}

		/// <summary>
		/// No body fields beyond the identity the request constructor adds.
		/// </summary>
		public virtual void SyncKeys(System.Action<GameServerResponse> onResponse){
			Post(new GameServerRequest("/profiles/syncKeys"), onResponse);
		}
	}
}
