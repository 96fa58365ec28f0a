/*
 * Keeps persisted key-value data in PlayerPrefs, one JSON string per store, optionally
 * AES-encoded. It hands out in-memory Hash trees for reading and editing that data. Each store is
 * loaded lazily on first access into a cached pair: an original snapshot of what was last loaded
 * or saved, and a current working copy. Items that are not stores resolve to a named child of
 * their store's trees, so edits to that child land in the store's data. Save writes current and
 * then syncs original, while Reset and Update copy one tree into the other in opposite directions.
 * The component instance only supplies debug logging and saves every loaded store on quit or
 * pause.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;

namespace Vellatix.Private
{
	public class Registry : MonoBehaviour, IDebuggable
	{
		/// <summary>
		/// Per-store pair of trees: original tracks what was last read from or written to
		/// PlayerPrefs, and current holds unsaved edits.
		/// </summary>
		private class Entry
		{
			public readonly DBStore store;
			public readonly Hash current;
			public readonly Hash original;

			public Entry(DBStore store)
			{
				this.store = store;

				if (PlayerPrefs.HasKey(store.name))
				{
					string json = PlayerPrefs.GetString(store.name);
					if (store.crypted)
					{
						// Encrypted stores keep AES-encoded text under the key, so it is decoded
						// before parsing.
						json = AESUtils.Decode(json, store.cryptKey);
					}
					original = Hash.FromString(json);
				}
				else
				{
					// A store that was never saved starts as an empty Hash rather than null, so
					// callers always get a tree.
					original = new Hash();
				}

				// current is a clone, so edits to it leave original untouched until Save or
				// Update.
				current = original.CloneJsonObject();

				// Entries can be created from static calls while no component instance exists, so
				// logging happens only when one exists and has logging turned on.
				if (_instance != null && _instance.debugSettings.log)
				{
					_instance.Log("Load: " + store + "\n" + current);
				}
			}

			public void Save()
			{
				string json = current.ToString();
				if (store.crypted)
				{
					json = AESUtils.Encode(json, store.cryptKey);
				}
				PlayerPrefs.SetString(store.name, json);

				// Syncing original after the write makes a later Reset return to the saved state.
				original.CopyFrom(current);

				if (_instance != null && _instance.debugSettings.log)
				{
					_instance.Log("Save: " + store + "\n" + current);
				}
			}

			/// <summary>
			/// Clears both trees in memory only; PlayerPrefs keeps the old string until the next
			/// Save writes the empty tree.
			/// </summary>
			public void Clear()
			{
				original.Clear();
				current.Clear();
			}
		}

		/// <summary>
		/// Static cache keyed by store, so loaded data outlives any single Registry component.
		/// </summary>
		static Dictionary<DBStore, Entry> _entries = new Dictionary<DBStore, Entry>();

		private static Registry _instance;

		public DebugSettings debugSettings;

		private static Entry GetEntry(DBStore store)
		{
			Entry entry;
			if (!_entries.TryGetValue(store, out entry))
			{
				entry = new Entry(store);
				_entries.Add(store, entry);
			}
			return entry;
		}

		public static Hash GetCurrent(DBItem item)
		{
			DBStore store = item as DBStore;
			if (store != null)
			{
				return GetEntry(store).current;
			}
			else
			{
				// Items without a store fall back to DB.defaultStore; their data is the child
				// named after the item, created if missing.
				DBStore itemStore = item.store ?? DB.defaultStore;
				return GetCurrent(itemStore).GetChildOrCreate(item.name);
			}
		}

		public static Hash GetOriginal(DBItem item)
		{
			DBStore store = item as DBStore;
			if (store != null)
			{
				return GetEntry(store).original;
			}
			else
			{
				DBStore itemStore = item.store ?? DB.defaultStore;
				return GetOriginal(itemStore).GetChildOrCreate(item.name);
			}
		}

		/// <summary>
		/// Discards unsaved edits by copying original into current, and returns that same current
		/// tree.
		/// </summary>
		public static Hash Reset(DBItem item)
		{
			Hash original = GetOriginal(item);
			Hash current = GetCurrent(item);
			current.CopyFrom(original);
			return current;
		}

		public static void Save(DBStore store)
		{
			GetEntry(store).Save();
			// SetString only changes the prefs in memory; PlayerPrefs.Save writes them to storage.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Makes current the new baseline without writing anything to PlayerPrefs.
		/// </summary>
		public static void Update(DBItem item)
		{
			Hash original = GetOriginal(item);
			Hash current = GetCurrent(item);
			original.CopyFrom(current);
		}

		public static void Clear(DBStore store)
		{
			GetEntry(store).Clear();
		}

		public static void Clear(DBItem item)
		{
			DBStore store = item as DBStore;
			if (store != null)
			{
				Clear(store);
			}
			else
			{
				Hash original = GetOriginal(item);
				Hash current = GetCurrent(item);
				original.Clear();
				current.Clear();
			}
		}

		/// <summary>
		/// Only stores already in the cache are saved; stores never accessed are neither read nor
		/// written.
		/// </summary>
		public static void SaveAll()
		{
			foreach (Entry entry in _entries.Values)
			{
				entry.Save();
			}
			PlayerPrefs.Save();
		}

		private void Awake()
		{
			this.CheckGlobalInstance(ref _instance);
		}

		private void OnApplicationQuit()
		{
			SaveAll();
		}

		private void OnApplicationPause()
		{
			SaveAll();
		}

		DebugSettings IDebuggable.debugSettings { get { return debugSettings; } }

	}
}
