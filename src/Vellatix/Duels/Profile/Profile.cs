/*
 * Holds the local player's profile: a raw key/value dictionary that changes are merged into, plus
 * character, inventory, actions and masteries decoded once in the constructor. Static events
 * announce key changes, reward and crate claims, action swaps, key and mastery rewards and
 * division changes, so handlers subscribe per class, not per instance. ApplyChanges updates only
 * the raw dictionary, so decoded members are not refreshed by later changes. Typed lookups such as
 * GetString or currentLocation read the raw data. The reward checks scan server reward arrays by
 * type and raise the matching events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
	public class Profile
	{
		public static event Action<string, object> OnKeyChanged;
		public static event Action<CrateReward> OnRewardClaim;
		public static event Action OnCrateClaim;
		public static event Action<ProfileAction, ProfileAction> OnActionChanged;
		public static event Action<int> OnRankedKeysClaim;
		public static event Action<int> OnWinstreakKeysClaim;
		public static event Action OnMasteriesVerified;
		public static event Action<int> OnMasteryAcquired;
		public static event Action<DivisionInfo> OnDivisionChanged;

		/// <summary>
		/// Raw profile data. The first ApplyChanges creates it empty, and each later call merges
		/// into it.
		/// </summary>
		private IDictionary<string, object> _data;
		private string _defaultIdentifier;

		public string id
		{
			get { return _data.GetString("_id"); }
		}

		public Character character { get; private set; }
		public Inventory inventory { get; private set; }
		public List<ProfileAction> actions { get; private set; }
		public List<Mastery> masteries { get; private set; }
		public Clan clan { get; private set; }

		private CrateReward _unclaimedReward;

		/// <summary>
		/// Setting null raises OnRewardClaim with the reward held before, so clearing it reports a
		/// claim. Setting a non-null value raises nothing.
		/// </summary>
		public CrateReward unclaimedReward
		{
			get { return _unclaimedReward; }
			set
			{
				var claimedReward = _unclaimedReward;
				_unclaimedReward = value;
				if (value == null)
				{
					CommonUtils.SafeInvoke(OnRewardClaim, claimedReward);
				}
			}
		}

		private Crate _unclaimedCrate;

		public Crate unclaimedCrate
		{
			get { return _unclaimedCrate; }
			set
			{
				_unclaimedCrate = value;
			}
		}

		public LocationInfo currentLocation
		{
			get
			{
				var info = this.GetDBItem<LocationInfo>("location");
				// When the "location" lookup returns null, the game's default location is used
				// instead.
				return info != null ? info : GameDefaults.instance.defaultLocation;
			}
		}

		private Transform _charactersContainer;

		public bool initialized
		{
			// True once at least one key has been merged.
			get { return _data != null && _data.Count > 0; }
		}

		public Profile(IDictionary<string, object> data)
		{
			// Must run first, because it creates _data, which every following line reads.
			ApplyChanges(data);
			actions = _data.GetDecodings<ProfileAction>("actions").ToList();
			masteries = _data.GetDecodings<Mastery>("masteries").ToList();
			character = new Character(_data.GetChild<IDictionary<string, object>>("character", null));
			inventory = _data.GetDecoding<Inventory>("inventory");
			// Reward and crate are set only when their keys are present. If "_reward" decodes to
			// null, the setter still raises OnRewardClaim with null.
			if (_data.ContainsKey("_reward"))
			{
				unclaimedReward = _data.GetDecoding<CrateReward>("_reward", null);
			}
			if (_data.ContainsKey("_crate"))
			{
				unclaimedCrate = _data.GetDecoding<Crate>("_crate", null);
			}
		}

		public void ApplyChanges(IDictionary<string, object> changes)
		{
			if (_data == null)
			{
				_data = new Dictionary<string, object>();
			}

			// Each pair adds or overwrites its key, then raises OnKeyChanged with that key and
			// value, one event per pair in enumeration order.
			foreach (var pair in changes)
			{
				_data.AddOrSet(pair.Key, pair.Value);
				CommonUtils.SafeInvoke(OnKeyChanged, pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Moves the hand slot from the old action to the new one: old index 2 becomes new 2, and
		/// the old one becomes -1. It then asks the server to replace by info name and ignores the
		/// reply. The actions list is not changed and OnActionChanged is not raised.
		/// </summary>
		public void ApplyActionChange(ProfileAction oldAction, ProfileAction newAction)
		{
			newAction.inHandIndex = oldAction.inHandIndex;
			oldAction.inHandIndex = -1;
			GameServer.instance.ReplaceAction(oldAction.info.name, newAction.info.name, _ => { });
		}

		/// <summary>
		/// Succeeds only if the inventory holds a part with the same id. That entry is removed, the
		/// worn part of the same type goes into the inventory, and the new part is worn. Otherwise
		/// it returns false and changes nothing.
		/// </summary>
		public bool Equip(CharacterPart part)
		{
			if (inventory.parts.Select(p => p.id).Contains(part.id))
			{
				var replacePart = inventory.parts.Where(p => object.Equals(p.id, part.id)).FirstOrDefault();
				inventory.RemovePart(replacePart);
				// Runs before ReplacePart, so the lookup by type still finds the part currently
				// worn.
				inventory.AddPart(character.parts.Where(p => p.info.type == part.info.type).FirstOrDefault());
				character.ReplacePart(part);
				return true;
			}
			return false;
		}

		public void ChangeAction(ProfileAction originAction, ProfileAction newAction)
		{
			// originAction must already be in actions; the new action takes its position.
			int index = actions.IndexOf(originAction);
			actions[index] = newAction;
			CommonUtils.SafeInvoke(OnActionChanged, originAction, newAction);
		}

		public void AddAction(ProfileAction action)
		{
			actions.Add(action);
			// A null first argument tells OnActionChanged handlers this is an addition rather than
			// a swap.
			CommonUtils.SafeInvoke(OnActionChanged, null, action);
		}

		public string GetString(string key, string defaultValue = "")
		{
			return _data.GetString(key, defaultValue);
		}

		public int GetInt32(string key)
		{
			return _data.GetInt32(key);
		}

		public long GetInt64(string key)
		{
			return _data.GetInt64(key);
		}

		public T GetDBItem<T>(string key) where T : DBItem
		{
			// Reads the key as an id string and resolves it through DB.
			var id = GetString(key);
			return DB.GetItem<T>(id);
		}

		public void UpdateClan(Clan newClan)
		{
			clan = newClan;
		}

		public void OpenCrate()
		{
			CommonUtils.SafeInvoke(OnCrateClaim);
		}

		/// <summary>
		/// Raises OnRankedKeysClaim once per KeyReward with its amount, then OnDivisionChanged once
		/// per RelegationReward.
		/// </summary>
		public void CheckRankedReward(Reward[] rewards)
		{
			rewards.SelectNotNull(r => r as KeyReward)
				.ForEach(r => CommonUtils.SafeInvoke(OnRankedKeysClaim, r.amount));
			rewards.SelectNotNull(r => r as RelegationReward)
				.ForEach(r => CommonUtils.SafeInvoke(OnDivisionChanged, r.divisionInfo));
		}

		public void CheckWinStreakKeysReward(Reward[] rewards)
		{
			rewards.SelectNotNull(r => r as KeyReward)
				.ForEach(r => CommonUtils.SafeInvoke(OnWinstreakKeysClaim, r.amount));
		}

		/// <summary>
		/// Counts MasteryPointReward entries, not their amounts. Two such rewards raise
		/// OnMasteryAcquired(2); none raises nothing.
		/// </summary>
		public void CheckMasteryPointsReward(Reward[] rewards)
		{
			var amount = 0;
			rewards.SelectNotNull(r => r as MasteryPointReward)
				.ForEach(r => amount++);
			if (amount > 0)
				CommonUtils.SafeInvoke(OnMasteryAcquired, amount);			
		}

		public void MasteriesVerified()
		{
			CommonUtils.SafeInvoke(OnMasteriesVerified);
		}
	}
}
