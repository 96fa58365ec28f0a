/*
 * Turns store, login, profile and inventory events into analytics calls. It subscribes to static
 * events while enabled, filters and converts them, and forwards the results to protected virtual
 * hooks. The hooks are empty here and overridden by subclasses. Key spending comes from crate and
 * reward claims, and key income comes from purchased KeyRewards. Mastery spending is found by
 * comparing current points with a per-mastery snapshot. The snapshot is taken at login and
 * refreshed after each verification, so login must happen before the first verification.
 */
using System.Collections.Generic;
using Vellatix.Json;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Vellatix.Duels
{
	public class BaseAnalyticsController : MonoBehaviour
	{
		[SerializeField] protected CurrencyInfo keyCurrencyInfo;
		[SerializeField] protected CurrencyInfo masteryPointsCurrencyInfo;

		//we check here the difference in masteries to not annoy the server with recording all masteries by contract creation, mastery assign etc.
		private Dictionary<MasteryInfo, int> _masteries;

		public enum KeySinkTypes
		{
			ShopCrate,
			RewardCrate,
		}

		public enum KeySourceTypes
		{
			Shop,
			WinStreak,
			Ranked,
		}

		public enum MasterySinkTypes
		{
			MasteryChanged,
		}

		public enum MasterySourceTypes
		{
			PartDisassemble,
		}

		#region init
		/// <summary>
		/// Init runs in Awake, before OnEnable subscribes, so subclass SDKs are set up before any
		/// event is forwarded.
		/// </summary>
		private void Awake()
		{
			Init();
		}
		
		/// <summary>
		/// These are static events, so unsubscribing in OnDisable stops a disabled or destroyed
		/// controller from still receiving them.
		/// </summary>
		private void OnEnable()
		{
			UnityIAPStore.OnProductPurchaseSucess += UnityIAPStore_OnProductPurchaseSucess;
			App.OnLoginSuccess += App_OnLoginSuccess;
			Profile.OnRewardClaim += Profile_OnRewardClaim;
			Profile.OnCrateClaim += Profile_OnCrateClaim;
			Profile.OnKeyChanged += Profile_OnKeyChanged;
			Profile.OnMasteriesVerified += Profile_OnMasteriesVerified;
			Profile.OnMasteryAcquired += Profile_OnMasteryAcquired;
			Profile.OnDivisionChanged += Profile_OnDivisionChanged;
			Inventory.CompletelyNewItemAdded += Inventory_CompletelyNewItemAdded;
		}

		private void OnDisable()
		{
			UnityIAPStore.OnProductPurchaseSucess -= UnityIAPStore_OnProductPurchaseSucess;
			App.OnLoginSuccess -= App_OnLoginSuccess;
			Profile.OnRewardClaim -= Profile_OnRewardClaim;
			Profile.OnCrateClaim -= Profile_OnCrateClaim;
			Profile.OnKeyChanged -= Profile_OnKeyChanged;
			Profile.OnMasteriesVerified -= Profile_OnMasteriesVerified;
			Profile.OnMasteryAcquired -= Profile_OnMasteryAcquired;
			Profile.OnDivisionChanged -= Profile_OnDivisionChanged;
			Inventory.CompletelyNewItemAdded -= Inventory_CompletelyNewItemAdded;
		}
		#endregion
		
		private void App_OnLoginSuccess()
		{
			// Each login replaces the old snapshot with a new one. If a MasteryInfo appears twice,
			// AddOrSet keeps the last points seen.
			_masteries = new Dictionary<MasteryInfo, int>();
			App.instance.profile.masteries.ForEach(m => 
			{ 
			    _masteries.AddOrSet(m.info, m.points);
			});
		}
        
		private void Profile_OnKeyChanged(string key, object value)
		{
		}

		private void Profile_OnMasteriesVerified()
		{
			App.instance.profile.masteries.ForEach(m => 
			{ 
                // This indexes the snapshot directly, so every current mastery must already be in
                // it. Example: snapshot 12 and now 9 reports a sink of 3. A rise from 9 to 12
                // reports nothing.
                bool subtracted = m.points < _masteries[m.info];
			    
			    if (subtracted)
			    {
				    int points = _masteries[m.info] - m.points;
				    OnMasterySinked(points, MasterySinkTypes.MasteryChanged, m.info.name.ToString());
			    }
			});
            
			// The refresh comes after the comparison loop so that the loop sees the old points.
			App.instance.profile.masteries.ForEach(m => 
			{ 
			    _masteries.AddOrSet(m.info, m.points);
			});
		}

		private void Profile_OnMasteryAcquired(int amount)
		{
			// Zero or negative amounts are not reported.
			if (amount > 0)
				OnMasterySourced(amount, MasterySourceTypes.PartDisassemble,  masteryPointsCurrencyInfo.name.ToString());
		}

		private void Profile_OnRewardClaim(CrateReward crateReward)
		{
			if (App.instance.profile == null
			    || crateReward == null)
			{
				return;
			}
			
			// The reward's price is reported as keys spent, with the reward's info name as the
			// item id.
			OnCurrencySinked(keyCurrencyInfo, crateReward.price, KeySinkTypes.RewardCrate, crateReward.info.name.ToString());
		}

		private void Profile_OnCrateClaim()
		{
			if (App.instance.profile == null
			    || App.instance.profile.unclaimedCrate == null)
			{
				return;
			}
			
			// The price of the crate still waiting to be claimed is reported as keys spent.
			OnCurrencySinked(keyCurrencyInfo, App.instance.profile.unclaimedCrate.price, KeySinkTypes.ShopCrate, App.instance.profile.unclaimedCrate.info.name.ToString());
		}

		#region on purchase
		private void UnityIAPStore_OnProductPurchaseSucess(Product product, IDictionary<string, object> json)
		{
			// A payload with a "crate" key is treated as a crate purchase even if it also has
			// "rewards".
			if (json.ContainsKey("crate"))
			{
				Crate crate = json.GetDecoding<Crate>("crate", null);
				OnCratePurchased(product, crate);
			}
			else if (json.ContainsKey("rewards"))
			{
				Reward[] rewards = Reward.GetRewardDecodings(json, "rewards");
				OnRewardsPurchased(product, rewards);
				
				// Each KeyReward in the purchase is also reported as key income, tagged with the
				// product id. Other reward types reach only OnRewardsPurchased.
				rewards.SelectNotNull(r => r as KeyReward).ForEach(r =>
				{
					OnCurrencySourced(keyCurrencyInfo, r.amount, KeySourceTypes.Shop, product.definition.id);
				});
			}
		}
		#endregion

		private void Inventory_CompletelyNewItemAdded(CharacterPart part)
		{
			OnNewItemRolled(part);
		}

		private void Profile_OnDivisionChanged(DivisionInfo newDivision)
		{
			OnDivisionChanged(newDivision);
		}
		
		/// <summary>
		/// The hooks from here down do nothing by default. Each subclass overrides only the ones
		/// its SDK uses.
		/// </summary>
		protected virtual void Init()
        {
        }

        protected virtual void OnCratePurchased(Product product, Crate crate)
        {
        }
        
        protected virtual void OnRewardsPurchased(Product product, Reward[] rewards)
        {
        }

        protected virtual void OnCurrencySinked(CurrencyInfo currency, int amount, KeySinkTypes keySinkType, string id)
        {
        }

        protected virtual void OnCurrencySourced(CurrencyInfo currency, int amount, KeySourceTypes keySourceType, string id)
        {
        }
        
        protected virtual void OnMasterySinked(int amount, MasterySinkTypes type, string id)
        {
        }
        
        protected virtual void OnMasterySourced(int amount, MasterySourceTypes type, string id)
        {
        }
        
        protected virtual void OnNewItemRolled(CharacterPart part)
        {
        }
        
        protected virtual void OnDivisionChanged(DivisionInfo newDivision)
        {
        }
	}
}
