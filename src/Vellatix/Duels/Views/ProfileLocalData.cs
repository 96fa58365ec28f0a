/*
 * Keeps per-device UI state in one JSON string under the PlayerPrefs key "DuelsData". Awake loads
 * the state. It is saved on disable, on quit, before any GUI frame or popup is shown, and on every
 * Set. Item ids are tracked in two lists: "new" marks an item until it is removed, and "unseen"
 * can be cleared all at once while items stay new. The lists and counters live in fields and are
 * copied into the dictionary only inside Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix.Duels
{
	public class ProfileLocalData : Singleton<ProfileLocalData>
	{
		public static event Action DataChanged;

		public IDictionary<string, object> data {
			get {
				// Created lazily, so accessing data before Load still returns a usable empty
				// dictionary.
				if (_data == null) {
					_data = new Dictionary<string, object>();
				}
				return _data;
			}
		}

		public List<string> newItems {
			get {
				if (_newItems == null) {
					_newItems = new List<string>();
					// If the list was not filled by Load, it is built from any saved "newItems"
					// array, or is empty.
					_newItems.AddRange(data.GetArray<string>("newItems", new string[0]));
				}
				return _newItems;
			}
		}

		public List<string> unseenItems {
			get {
				if (_unseenItems == null) {
					_unseenItems = new List<string>();
					_unseenItems.AddRange(data.GetArray<string>("unseenItems", new string[0]));
				}
				return _unseenItems;
			}
		}

		public int masteriesSeenCount { get; set; }
		public int rankSeen { get; set; }

		public void OnDataChanged() {
			CommonUtils.SafeInvoke(DataChanged);
		}

		protected override void Awake () {
			base.Awake();
			Load();
		}

		void OnEnable () {
			GUIModule<GUIFrameInfo>.beforeShow += GUIFrames_beforeShow;
			GUIModule<GUIPopupInfo>.beforeShow += GUIPopups_beforeShow;
		}

		void OnDisable () {
			GUIModule<GUIFrameInfo>.beforeShow -= GUIFrames_beforeShow;
			GUIModule<GUIPopupInfo>.beforeShow -= GUIPopups_beforeShow;
			Save();
		}

		void GUIPopups_beforeShow (GUIPopupInfo obj) {
			Save();
		}

		void GUIFrames_beforeShow (GUIFrameInfo obj){
			Save();
		}
		
		public IDictionary<string, object> GetJson(string key) {
			// Returns the child object stored under the key, passing null as the fallback.
			return data.GetChild<IDictionary<string, object>>(key, null);
		}

		public void Set(string key, IDictionary<string, object> value) {
			// Saves at once, so the value persists even if the app is killed before the next GUI
			// save point.
			ArrayUtils.AddOrSet(data, key, value);
			Save();
		}

		public void AddNewItem(CharacterPart part, bool callDataChanged = true) {
			if (!newItems.Contains(part.id)) {
				newItems.Add(part.id);
			}
			// The lists are tracked separately, so an item can stay new after the unseen list has
			// been cleared.
			if (!unseenItems.Contains(part.id)) {
				unseenItems.Add(part.id);
			}
			if (callDataChanged) {
				OnDataChanged();
			}
		}

		public void AddNewItems(params CharacterPart[] parts) {
			// Events are suppressed per item, so a batch raises DataChanged once.
			parts.ForEach(part => AddNewItem(part, false));
			OnDataChanged();
		}

		public void RemoveFromNew(CharacterPart part) {
			newItems.Remove(part.id);
			unseenItems.Remove(part.id);
			OnDataChanged();
		}

		public bool IsNew(CharacterPart part) {
			return newItems.Contains(part.id);
		}

		public bool HasUnseen() {
			// Both lists must be non-empty; unseen ids alone, with no new items, do not count.
			return unseenItems.Count > 0 && newItems.Count > 0;
		}

		public void ClearUnseen() {
			// Only the unseen list is emptied, so IsNew still reports these items.
			unseenItems.Clear();
			OnDataChanged();
		}

		#region Overrides of Singleton<ProfileLocalData>

		protected override ProfileLocalData GetThis() {
			return this;
		}

		#endregion

		#region Private functions

		void Load() {
			var json = PlayerPrefs.GetString("DuelsData");
			Debug.Log("Loading data: " + json);
			// With nothing saved, the counters keep their field defaults, so rankSeen is 0 here.
			// When saved data lacks the key, it is -1.
			if (string.IsNullOrEmpty(json)) {
				_data = new Dictionary<string, object>();
			} else {
				// Load json
				_data = (Dictionary<string, object>)MiniJSON.Deserialize(json);
				_newItems = new List<string>();
				_newItems.AddRange(_data.GetArray<string>("newItems", new string[0]));
				_unseenItems = new List<string>();
				_unseenItems.AddRange(_data.GetArray<string>("unseenItems", new string[0]));
				masteriesSeenCount = _data.GetInt32("masteriesSeenCount", 0);
				rankSeen = _data.GetInt32("rankSeen", -1);
			}
			// Cleanups
			_data.Remove("tutorial");
		}

		void OnApplicationQuit () {
			Save();
		}

		void Save() {
			// The live lists and counters overwrite their keys in the dictionary before
			// serialization; everything else in data is kept as is.
			data.Set("newItems", newItems.ToArray());
			data.Set("unseenItems", unseenItems.ToArray());
			data.Set("masteriesSeenCount", masteriesSeenCount);
			data.Set("rankSeen", rankSeen);
			// Save to string
			Debug.Log("Saving data: " + MiniJSON.Serialize(_data));
			PlayerPrefs.SetString("DuelsData", MiniJSON.Serialize(_data));
		}

		#endregion

		#region Private fields

		IDictionary<string, object> _data;

		List<string> _newItems;
		List<string> _unseenItems;

		#endregion
	}
}
