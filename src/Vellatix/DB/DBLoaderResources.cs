/*
 * Resources-backed loader that maps each DBItem to the resource path it came from. Initialize
 * walks paths. It takes each item from the parallel items array in linksMode, and otherwise loads
 * it from Resources. It skips missing items, keeps the first path of a duplicate, and advances
 * initProgress. Every public load method first calls CheckDBItems, so the map is built on first
 * use. An item's assets are then loaded from its path plus "@" plus the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix
{
	public class DBLoaderResources : DBLoader
	{
		public bool			linksMode;
		public DBItem[]		items;
		public string[]		paths;
		
		[NonSerialized]
		float _initProgress;
		
		[NonSerialized]
		readonly Dictionary<DBItem, string> _items = new Dictionary<DBItem, string>();
		
		public override float initProgress => _initProgress;

		//---

		void CheckDBItems()
		{
			// Progress 0 means not yet initialized, and Clear resets it to 0. An empty paths array
			// still ends at 1, so Initialize is not run again.
			if(_initProgress == 0f)
			{
				Initialize(true);
			}
		}
		
		//---
		
		public override void Initialize(bool immediate)
		{
			Clear();
			
			for(int i = 0; i < paths.Length; i++)
			{
				string	path = paths[i];
				
				// In linksMode, ElementAtOrDefault yields null when items is shorter than paths,
				// so the extra paths are logged and skipped.
				DBItem	item = linksMode ? items.ElementAtOrDefault(i) : LoadAsset<DBItem>(path);
				
				if(item == null)
				{
					Debug.Log($"No item for path \"{path}\"");

					continue;
				}

				// On a duplicate the first path stays mapped and the later one is only logged.
				if(_items.ContainsKey(item))
				{
					Debug.Log($"Duplicate item\n{path}\n{_items.GetValue(item)}");
				}
				else
				{
					_items.Add(item, path);
				}

				// For example, index 3 of 10 paths gives 0.3. The last index gives 0.9, and the
				// line after the loop sets the final 1.
				_initProgress = CalculateProgress(i, paths.Length);
			}

			_initProgress = 1f;
			
			if(debugSettings.log)
			{
			}
		}
		
		static float CalculateProgress(int current, int max) => Mathf.InverseLerp(0f, max, current);

		//---
		
		public override T LoadAsset<T>(string path)
		{
			return Resources.Load<T>(path);
		}

		public override void LoadDBItemAssetAsync<T>(DBItem item, string key, Action<T> onLoaded)
		{
			CheckDBItems();

			// For example, an item mapped to "Items/Sword" with key "Icon" loads from
			// "Items/Sword@Icon".
			string	path = $"{_items.GetValue(item)}{Separator}{key}";
			
			DBLoaderAsync.LoadDBItemAssetAsync(path, onLoaded);
		}

		public override T LoadDBItemAsset<T>(DBItem item, string key)
		{
			CheckDBItems();
			
			string	path = $"{_items.GetValue(item)}{Separator}{key}";
			
			return LoadAsset<T>(path);
		}

		public override DBItem[] LoadDBItems()
		{
			CheckDBItems();
			
			return _items.Keys.ToArray();
		}

		public override void Clear()
		{
			_initProgress = 0f;
			
			_items.Clear();
		}
	}
}
