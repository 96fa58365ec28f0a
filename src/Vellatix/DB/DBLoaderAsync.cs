/*
 * MonoBehaviour host that runs Resources.LoadAsync requests as coroutines. The instance is created
 * on first access on a new GameObject and is kept across scene loads. Each request yields until
 * loading ends, then passes the asset to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

namespace Vellatix
{
	public class DBLoaderAsync : MonoBehaviour
	{
		const string GameObjectName = "@ResourceAsyncLoader";
		
		static DBLoaderAsync _instance;

		public static DBLoaderAsync instance
		{
			get
			{
				CheckInstance();
				
				return _instance;
			}
		}
		
		static void CheckInstance()
		{
			if(_instance != null) return;

			GameObject	obj = new GameObject(GameObjectName);
			_instance = obj.AddComponent<DBLoaderAsync>();
			
			if(_instance == null)
			{
				return;
			}
		}

		void Start()
		{
			// Without this call, a scene change would destroy the host and cut off any coroutines
			// still running.
			DontDestroyOnLoad(this);
		}

		public static void LoadDBItemAssetAsync<T>(string path, Action<T> onLoaded) where T : Object
		{
			instance.StartCoroutine(instance.C_LoadResource<T>(path, onLoaded));
		}

		IEnumerator C_LoadResource<T>(string path, Action<T> onLoaded) where T : Object
		{
			ResourceRequest	loading = Resources.LoadAsync<T>(path);

			yield return loading;

			// The asset is null when nothing of type T exists at the path, so the callback gets
			// null.
			CommonUtils.SafeInvoke(onLoaded, (T)loading.asset);
		}
	}
}
