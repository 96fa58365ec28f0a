/*
 * Abstract ScriptableObject loader that DB uses to get the root DB asset and the item list, and
 * that DBUtils uses to load assets by item and key. The single instance is loaded lazily from
 * Resources at "DBLoader". If no such asset exists, instance stays null and every later access
 * tries again. Subclasses supply all the loading. LoadDB by default loads the asset at "DB"
 * through LoadAsset.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Vellatix
{
	public abstract class DBLoader : ScriptableObject, IDebuggable
	{
		/// <summary>
		/// Joins an item's path and an asset key into one resource path.
		/// </summary>
		public const string Separator = "@";
		
		public const string LoaderPath	= "DBLoader";
		public const string DBPath		= "DB";

		static DBLoader _instance;
		
		public DebugSettings debugSettings;
		
		public abstract float initProgress { get; }
		
		public abstract void Initialize(bool immediate);
		public abstract T LoadAsset<T>(string path) where T : Object;
		public abstract T LoadDBItemAsset<T>(DBItem item, string key) where T : Object;
		public abstract void LoadDBItemAssetAsync<T>(DBItem item, string key, Action<T> onLoaded) where T : Object;
		public abstract DBItem[] LoadDBItems();

		protected DBLoader() { }

		public static DBLoader instance
		{
			get
			{
				CheckInstance();
				
				return _instance;
			}
		}
		
		DebugSettings IDebuggable.debugSettings => debugSettings;

		static void CheckInstance()
		{
			if(_instance != null) return;
			
			_instance = (DBLoader)Resources.Load(LoaderPath, typeof(DBLoader));
			
			if(_instance == null)
			{
				return;
			}
		}

		public virtual DB LoadDB() => LoadAsset<DB>(DBPath);
		
		[ContextMenu("Clear")]
		public virtual void Clear()
		{
		}
	}
}
