/*
 * Extension methods that connect GameObjects, DBItems, the loader, Registry and DBText. A
 * GameObject's item comes from its DBResource component. The settings methods resolve that item
 * and hand it to Registry. The load methods forward to DBLoader.instance with keys such as
 * "Prefab" and "Icon". The text helpers use the DBText keys "Title" and "Description".
 * InstantiatePrefab loads a prefab by key, clones it, places the clone under a parent and renames
 * it after the item.
 */
using UnityEngine;
using System;

using Json = Vellatix.Json.Hash;

using Vellatix.Private;

namespace Vellatix
{
	public static class DBUtils
	{
		//	Settings
		public static T GetDBItem<T>(this GameObject obj) where T : DBItem
		{
			DBResource	resource = obj.GetComponent<DBResource>();
			
			// A GameObject without a DBResource yields null.
			if(!resource) return null;

			// A direct type match wins first. Otherwise, if the item is an ImplementationInfo, its
			// target is returned when that target is a T.
			if(resource.item is T t) return t;
			
			return resource.item is ImplementationInfo info ? info.target as T : null;
		}
		
		public static T GetDBItem<T>(this Component obj) where T : DBItem => GetDBItem<T>(obj.gameObject);
		
		public static Json.Hash GetSettings(this GameObject obj) => GetDBItem<DBItem>(obj).settings;
		public static Json.Hash GetSettings(this Component comp) => GetSettings(comp.gameObject);

		#region Manage settings
		public static void UpdateSettings(this GameObject go)
		{
			DBItem	item = GetDBItem<DBItem>(go);
			
			Registry.Update(item);
		}
		
		public static void UpdateSettings(this Component comp) => UpdateSettings(comp.gameObject);

		public static void ForceSaveSettings(this GameObject go)
		{
			DBItem	item = GetDBItem<DBItem>(go);

			// Saves the item's own store, or DB.defaultStore when the item has none.
			Registry.Save(item.store ?? DB.defaultStore);
		}
		
		public static void ForceSaveSettings(this Component comp) => ForceSaveSettings(comp.gameObject);

		public static void ReloadSetting(this GameObject go)
		{
			DBItem	item = GetDBItem<DBItem>(go);
			
			Registry.Reset(item);
		}
		
		public static void ReloadSetting(this Component comp) => ReloadSetting(comp.gameObject);

		public static void ClearSettings(this GameObject go)
		{
			DBItem	item = GetDBItem<DBItem>(go);
			
			Registry.Clear(item);
		}

		public static void ClearSettings(this Component comp) => ClearSettings(comp.gameObject);
		#endregion
		
		//	Load items (object & prefab)
		public static void LoadAsync<T>(this DBItem item, string key, Action<T> onLoaded) where T : UnityEngine.Object	=>
																			DBLoader.instance.LoadDBItemAssetAsync(item, key, onLoaded);
		
		public static T Load<T>(this DBItem item, string key) where T : UnityEngine.Object	=>
																			DBLoader.instance.LoadDBItemAsset<T>(item, key);
		
		public static T LoadComponent<T>(this DBItem item, string key) where T : Component
		{
			GameObject	go = Load<GameObject>(item, key);
			
			return go.GetComponent<T>();
		}

		public static GameObject LoadPrefab(this DBItem item) => Load<GameObject>(item, "Prefab");
		public static T LoadPrefab<T>(this DBItem item) where T : Component => LoadComponent<T>(item, "Prefab");
		
		public static Texture LoadIcon(this DBItem item)				=> LoadIcon(item, false);
		/// <summary>
		/// Falls back to the root DB asset's "Icon" only when useDefault is set and the item has no
		/// icon of its own.
		/// </summary>
		public static Texture LoadIcon(this DBItem item, bool useDefault)
		{
			Texture	texture = Load<Texture>(item, "Icon");
			
			if(texture == null)
			{
				if(useDefault)
				{
					return Load<Texture>(DB.instance, "Icon");
				}
			}

			return texture;
		}
		
		//	Text
		public static string GetTitle(this DBItem item)				=> DBText.GetText(item, "Title");
		public static bool HasTitle(this DBItem item)				=> DBText.HasLocale(item, "Title");

		public static string GetDescription(this DBItem item)		=> DBText.GetText(item, "Description");
		public static bool HasDescription(this DBItem item)			=> DBText.HasLocale(item, "Description");
		
		//	Instantiate part of items
		public static GameObject InstantiatePrefab(this DBItem item, Transform parent, string key)
		{
			// A missing prefab logs an error and returns null. The generic overloads below then
			// return null instead of calling GetComponent.
			GameObject	prefab = item.Load<GameObject>(key);
			if(!prefab)
			{
				Debug.LogError($"No prefab {key} for {item}");
				return null;
			}
			
			// The clone is placed under parent through ResetPRS and named after the item, not the
			// prefab.
			GameObject	target = prefab.Clone();
			
			target.transform.ResetPRS(parent);
			target.name = item.name;
			
			return target;
		}
		
		public static GameObject InstantiatePrefab(this DBItem item, Transform parent) => item.InstantiatePrefab(parent, "Prefab");
		public static T InstantiatePrefab<T>(this DBItem item, Transform parent, string key) where T : Component
		{
			GameObject		go = item.InstantiatePrefab(parent, key);

			return go ? go.GetComponent<T>() : null;
		}
		
		public static T InstantiatePrefab<T>(this DBItem item, Transform parent) where T : Component => item.InstantiatePrefab<T>(parent, "Prefab");
	}
}
