/*
 * Builds and serves a lazily loaded static catalog of DBItem assets. The first call to instance,
 * GetItem or GetItems runs CheckInstance. CheckInstance asks DBLoader.instance for the root DB
 * asset and then for the item list. It fills a name-ordered list and a by-name dictionary from
 * that list. GetItems caches one filtered array for each requested type. Clear drops the root and
 * all three collections, so the next access loads everything again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

using Json = Vellatix.Json.Hash;

namespace Vellatix
{
	public class DB : DBItem
	{
		/// <summary>
		/// Root DB asset. While it is null the catalog counts as unloaded, and CheckInstance tries
		/// again on every access.
		/// </summary>
		static DB _instance;

		static readonly List<DBItem> _items = new List<DBItem>();
		static readonly Dictionary<string, DBItem> _itemsByName = new Dictionary<string, DBItem>();
		/// <summary>
		/// Filled only by GetItems, one entry per exact requested type. It must be emptied whenever
		/// _items changes, or it would keep serving stale arrays.
		/// </summary>
		static readonly Dictionary<Type, DBItem[]> _itemsByType = new Dictionary<Type, DBItem[]>();

		public static DB instance
		{
			get
			{
				CheckInstance();
				
				return _instance;
			}
		}

		public static DBStore defaultStore
		{
			get
			{
				// Uses the UnityEngine.Object bool conversion, so an unassigned store and a
				// destroyed store both throw here.
				if(!instance.store)
				{
					throw new UnityException("Wrong DB.store!!!");
				}
				
				return instance.store;
			}
		}

		public static Json.Hash dbSettings => defaultStore.settings;

		public static void Clear()
		{
			_instance = null;
			
			_items.Clear();
			_itemsByName.Clear();
			_itemsByType.Clear();
		}

		static void CheckInstance()
		{
			if(_instance != null) return;
			
			// Empties the lists before loading, so items from an earlier load never mix with the
			// new set.
			Clear();
			
			DBLoader	loader = DBLoader.instance;
			if(loader == null) Debug.LogError("No DBLoader instance");
			
			// If LoadDB returns null, the method leaves with every collection empty and _instance
			// still null, so the next access retries the load.
			_instance = loader.LoadDB();
			if(_instance == null)
			{
				Debug.LogError("No DB instance from DBLoader");
				
				return;
			}
			
			//---

			DBItem[]	subItems = loader.LoadDBItems();
			foreach(DBItem item in subItems)
			{
				_items.Add(item);
				ArrayUtils.AddOrSet(_itemsByName, item.name, item);
			}
			
			// Sorting by name fixes the order of every GetItems result and which item GetItem<T>()
			// picks.
			ArrayUtils.Sort(_items, (DBItem i) => i.name);
		}

		/// <summary>
		/// Returns the alphabetically first item of type T. Enumerable.First throws
		/// InvalidOperationException when no item of that type exists.
		/// </summary>
		public static T GetItem<T>() where T : DBItem => Enumerable.First(GetItems<T>());
		
		public static DBItem GetItem(string name) => GetItem<DBItem>(name);
		public static T GetItem<T>(string name) where T : DBItem => GetItem<T>(name, false);

		public static T GetItem<T>(string name, bool throwError) where T : DBItem
		{
			CheckInstance();

			if(string.IsNullOrEmpty(name))
			{
				if(throwError) throw new UnityException("Can't find item with empty name");
				else return null;
			}
			
			// A name match with the wrong type counts as a miss. For example, asking
			// GetItem<DBStore>("English") when that name holds a LanguageInfo returns null, or
			// throws if throwError is set.
			if(_itemsByName.TryGetValue(name, out DBItem item))
			{
				T t = item as T;
				if(t != null) return t;
			}
			
			if(throwError) throw new UnityException($"No item {typeof(T)} with name {name}");
			else return null;
		}

		public static ReadOnlyCollection<DBItem> GetItems() => GetItems<DBItem>();
		public static ReadOnlyCollection<T> GetItems<T>() where T : DBItem
		{
			CheckInstance();
			
			// The cache is keyed by the exact T. GetItems<DBItem>() and GetItems<DBStore>() get
			// separate arrays, and the returned collection wraps the cached array.
			if(!_itemsByType.TryGetValue(typeof(T), out DBItem[] items))
			{
				items = _items.SelectOfType<T>().ToArray();
				_itemsByType.Add(typeof(T), items);
			}
			
			return new ReadOnlyCollection<T>((T[])items);
		}
	}
}
