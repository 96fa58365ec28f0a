/*
 * Drives scene transitions as a single global component. It loads a Unity scene asynchronously or
 * reuses a shared prefab-host scene, swaps in the scene's prefab, waits for its SceneObject to
 * initialize, and reports a combined 0..1 progress. A stack of visited scenes, each with a Hash of
 * saved state, supports going back: leaving a scene raises SceneSaveData into its stack entry, and
 * returning raises SceneLoadData from it. Each load passes through PreLoading, Loading,
 * PostLoading and Ready, with optional caller coroutines before hiding, showing and readiness.
 * Only one load runs at a time, and the whole stack can be written into a Hash and later rebuilt
 * and reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vellatix.Json;

namespace Vellatix
{
	public class Scenes : MonoBehaviour, IDebuggable
	{
		#region Presets

		/// <summary>
		/// Weights of the phases in loadingProgress; they add up to 1.0, with the clear weight
		/// split into two halves.
		/// </summary>
		public const float LoadSceneMaxProgress = 0.6f;
		public const float SceneObjectsMaxProgress = 0.2f;
		public const float ResourceClearMaxProgress = 0.2f;

		#endregion

		#region Data types

		/// <summary>
		/// One stack entry: the scene, plus the Hash whose "scene" child receives its saved state.
		/// </summary>
		[Serializable]
		private class StackElementData
		{
			public SceneInfo info;
			public readonly Hash data;

			public StackElementData(SceneInfo info, Hash data)
			{
				this.info = info;
				this.data = data;
			}

			public StackElementData(SceneInfo info)
				:this(info, new Hash())
			{
			}
		}

		/// <summary>
		/// Arguments of one C_LoadScene run, bundled so they can be passed as the coroutine's
		/// single parameter.
		/// </summary>
		private class SceneLoadingData
		{
			public SceneInfo info;
			public IEnumerator preHide;
			public IEnumerator preShow;
			public IEnumerator preReady;
			public object[] args;
			public bool isBack;
			public bool restore;
		}

		#endregion

		#region Events

		public static event Action SceneHide;
		public static event Action SceneShow;
		public static event Action SceneReady;

		public static event Action<object[]> SceneParams;

		public static event Action<Hash> SceneLoadData;
		public static event Action<Hash> SceneSaveData;

		#endregion

		#region Fields

		[SerializeField]
		private DebugSettings _debugSettings;

		[SerializeField]
		private SceneInfo _mainScene;

		[SerializeField]
		private SceneInfo _prefabScene;
		private SceneState _sceneState;

		private SceneInfo _currentSceneInfo;

		/// <summary>
		/// Visited scenes that have stack set, oldest first; when the current scene is itself
		/// stacked, it is the top entry.
		/// </summary>
		private List<StackElementData> _stackElements = new List<StackElementData>();

		private float _loadingProgress;

		private static Scenes _instance;
		#endregion

		#region Properties

		public SceneInfo mainScene { get { return _mainScene; } }
		
		public SceneInfo currentScene { get { return _currentSceneInfo; } }
		
		public SceneInfo prevScene
		{
			get
			{
				// A scene that is not stacked never sits on top, so the last entry is already the
				// previous scene; otherwise the current scene on top is skipped.
				if (_currentSceneInfo != null && !_currentSceneInfo.stack)
				{
					return _stackElements.Count > 0 ? _stackElements[_stackElements.Count - 1].info : null;
				}

				return _stackElements.Count > 1 ? _stackElements[_stackElements.Count - 2].info : null;
			}
		}

		/// <summary>
		/// Any state other than Ready counts as loading and blocks new loads.
		/// </summary>
		public bool sceneLoading { get { return _sceneState != SceneState.Ready; } }

		public SceneState state { get { return _sceneState; } }

		public float loadingProgress { get { return _loadingProgress; } }

		DebugSettings IDebuggable.debugSettings { get { return _debugSettings; } }

		public static Scenes  instance { get { return _instance; } }

		#endregion
		
		#region Unity lifecycle
		
		private void Awake()
		{
			if (!this.CheckGlobalInstance(ref _instance))
			{
				return;
			}
			
			// The scene the game started in is looked up in DB by its Unity level name.
			_currentSceneInfo = DB.GetItem<SceneInfo>(Application.loadedLevelName);

			_sceneState = SceneState.Ready;
			
			// Если текущая сцена не главная, то заполняем данные о главной сцене в стек
			if (_currentSceneInfo != _mainScene)
			{
				PushElement(_mainScene);
			}
			
			if (_currentSceneInfo == null)
			{
				this.LogError("Current scene not in DB: " + Application.loadedLevelName);
				return;
			}

			// PushElement ignores scenes without stack; a stacked start scene gets an entry that a
			// later forward load saves its state into.
			PushElement(_currentSceneInfo);

			// Initialization runs as a coroutine; starting a load stops it if it is still running.
			this.StartCoroutine(C_InitializeStartScene);
		}
		
		#endregion
		
		#region Private methods
		
		private IEnumerator C_InitializeStartScene()
		{
			SceneRenderSettings sceneSettings = _currentSceneInfo.Load<SceneRenderSettings>("RenderSettings");
			if (sceneSettings != null)
			{
				sceneSettings.Init();
			}

			// If the level has no SceneObject, the scene's prefab is cloned, and one frame is
			// waited so the clone can become SceneObject.instance.
			SceneObject scene = SceneObject.instance;
			if (scene == null)
			{
				GameObject prefab = _currentSceneInfo.LoadPrefab();
				if (prefab != null)
				{
					prefab.Clone(Vector3.zero, Quaternion.identity);
					yield return 0;
					scene = SceneObject.instance;
				}
			}

			if (scene != null)
			{
				yield return scene.StartInitialization();
			}

			yield return 0;
		}
		
		public Coroutine LoadPrevScene()
		{
			return LoadPrevScene(null, null, null);
		}

		public Coroutine LoadPrevScene(IEnumerator preHide, IEnumerator preShow, IEnumerator preReady)
		{
			SceneInfo prevScene = this.prevScene;
			if (prevScene == null)
			{
				this.LogError("No prev scene");
				return null;
			}

			// isBack makes the load pop the current entry and restore the returned-to scene's
			// state.
			return StartLoadScene(prevScene, preHide, preShow, preReady, true, false);
		}

		public Coroutine LoadScene(SceneInfo sceneInfo)
		{
			return StartLoadScene(sceneInfo, null, null, null, false, false);
		}
		
		public Coroutine LoadScene(SceneInfo sceneInfo, IEnumerator preHide, IEnumerator preShow, IEnumerator preReady, params object[] args)
		{
			return StartLoadScene(sceneInfo, preHide, preShow, preReady, false, false, args);
		}

		private Coroutine StartLoadScene(SceneInfo sceneInfo, IEnumerator preHide, IEnumerator preShow, IEnumerator preReady, bool isBack, bool restore, object[] args = null)
		{
			// A request made while a load is running is refused with null rather than queued.
			if (sceneLoading)
			{
				this.LogError("Some scene already loading");
				return null;
			}
			
			
			SceneLoadingData param = new SceneLoadingData();
			param.info = sceneInfo;
			param.preHide = preHide;
			param.preShow = preShow;
			param.preReady = preReady;
			param.args = args;
			param.isBack = isBack;
			param.restore = restore;
			
			this.StopCoroutine(C_InitializeStartScene);
			return this.StartCoroutine <SceneLoadingData>(C_LoadScene, param);
		}
		
		private IEnumerator C_LoadScene(SceneLoadingData data)
		{
			SceneInfo sceneInfo = data.info;
			object[] sceneArgs = data.args;
			IEnumerator scenePreHide = data.preHide;
			IEnumerator scenePreShow = data.preShow;
			IEnumerator scenePreReady = data.preReady;

			bool isBack = data.isBack;
			bool restore = data.restore;
			
			_loadingProgress = 0;
			
			_sceneState = SceneState.PreLoading;
			this.Log("Scene " + sceneInfo + " state: " + _sceneState, sceneInfo);
			
			// Going back drops the current scene's entry; going forward stores the current scene's
			// state into its entry before that scene is destroyed.
			if (isBack)
			{
				PopElement(true);
			}
			else
			{
				SaveCurrentSceneState();
			}
			
			float startTime = Time.realtimeSinceStartup;
			
			if (scenePreHide != null)
			{
				yield return StartCoroutine(scenePreHide);
			}
			
			SceneHide.SafeInvoke();
			
			float preLoadingTime = Time.realtimeSinceStartup - startTime;
			startTime = Time.realtimeSinceStartup;
			
			_sceneState = SceneState.Loading;
			this.Log("Scene " + sceneInfo + " state: " + _sceneState, sceneInfo);

			// The Unity scene load is skipped only when the target is a prefab scene, a current
			// scene exists, and the prefab-host level is already loaded; then only the prefab is
			// swapped below.
			if (!sceneInfo.sceneIsPrefab || _currentSceneInfo == null || Application.loadedLevelName != _prefabScene.name)
			{
				float beforeTime = Time.realtimeSinceStartup;

				string sceneName = sceneInfo.sceneIsPrefab ? _prefabScene.name : sceneInfo.name;
				
				this.Log("Start level loading " + sceneName);
				AsyncOperation loadLevelAsync = SceneManager.LoadSceneAsync(sceneName);
				// With activation held back, Unity stops progress at 0.9 until activation is
				// allowed, so the first loop waits for that point.
				loadLevelAsync.allowSceneActivation = false;
				
				{
					while (loadLevelAsync.progress < 0.9f)
					{
						UpdateLoadingPercent(loadLevelAsync.progress, 0, 0, 0);
						yield return 0;
					}
				}
				loadLevelAsync.allowSceneActivation = true;
				
				{
					while (!loadLevelAsync.isDone)
					{
						UpdateLoadingPercent(loadLevelAsync.progress, 0, 0, 0);
						yield return 0;
					}
				}
				
				this.Log("Finish level loading" + sceneName + "; Loading time: " + (Time.realtimeSinceStartup - beforeTime));
				
				yield return 0;
			}
			
			// From here the scene part counts as done, contributing 0.6 of the total.
			UpdateLoadingPercent(1, 0, 0, 0);
			
			SceneRenderSettings sceneSettings = sceneInfo.Load<SceneRenderSettings>("RenderSettings");
			if (sceneSettings != null)
			{
				sceneSettings.Init();
			}
			
			// The previous scene's root is destroyed so the new prefab's SceneObject can take its
			// place; the frame wait lets the deferred Destroy take effect.
			SceneObject currentScene = SceneObject.instance;
			if (currentScene != null)
			{
				GameObject.Destroy(currentScene.gameObject);
			}
			
			yield return 0;
			
			// Example: (1, 0, 1, 0) gives 0.6 + 0.1 = 0.7.
			UpdateLoadingPercent(1, 0, 1, 0);
			
			GameObject prefab = sceneInfo.LoadPrefab();
			if (prefab != null)
			{
				this.Log("Create scene prefab");
				prefab = prefab.Clone(Vector3.zero, Quaternion.identity);

				SceneObject scene = prefab.GetComponent<SceneObject>();
				// The clone is only activated when it is the current instance or no instance is
				// set.
				if (SceneObject.instance == scene || SceneObject.instance == null)
				{
					prefab.ChangeActive(true);
				}
			}

			yield return 0;

			currentScene = SceneObject.instance;
			if (currentScene != null)
			{
				currentScene.StartInitialization();
				// Progress follows the SceneObject until it reports 1; for example, 0.5 gives 0.6
				// + 0.1 + 0.1 = 0.8.
				while (currentScene.loadingPercent < 1.0f)
				{
					UpdateLoadingPercent(1, currentScene.loadingPercent, 1, 0);
					yield return 0;
				}
			}

			UpdateLoadingPercent(1, 1, 1, 0);
			
			// Set before the stack calls below, which compare entries against the current scene.
			_currentSceneInfo = sceneInfo;
			
			yield return 0;
			
			float loadingTime = Time.realtimeSinceStartup - startTime;
			startTime = Time.realtimeSinceStartup;
			
			_sceneState = SceneState.PostLoading;
			this.Log("Scene " + sceneInfo + " state: " + _sceneState, sceneInfo);
			
			if (scenePreShow != null)
			{
				yield return StartCoroutine(scenePreShow);
			}
			
			if (sceneArgs != null && sceneArgs.Any())
			{
				SceneParams.SafeInvoke(sceneArgs);
			}

			// Back and restore loads reuse the entry already on top and load its state; a forward
			// load pushes a fresh entry for the new scene.
			if (isBack || restore)
			{
				LoadCurrentSceneState();
			}
			else
			{
				PushElement(_currentSceneInfo);
			}

			SceneShow.SafeInvoke();
			
			UpdateLoadingPercent(1, 1, 1, 1);
			// Pinned to exactly 1 whatever float rounding the weighted sum produced.
			_loadingProgress = 1f;
			
			if (scenePreReady != null)
			{
				yield return StartCoroutine(scenePreReady);
			}
			
			float postLoadingTime = Time.realtimeSinceStartup - startTime;
			
			_sceneState = SceneState.Ready;
			this.Log("Scene " + sceneInfo + " state: " + _sceneState, sceneInfo);
			
			SceneReady.SafeInvoke();
			
			this.Log("Preloading time: " + preLoadingTime + "; loading time: " + loadingTime + "; postloading time: " + postLoadingTime);
		}

		private void UpdateLoadingPercent(float sceneProgress, float objectsProgress, float clearProgress1, float clearProgress2)
		{
			float currProgress = sceneProgress * LoadSceneMaxProgress +
								 objectsProgress * SceneObjectsMaxProgress +
								 clearProgress1 * ResourceClearMaxProgress * 0.5f +
								 clearProgress2 * ResourceClearMaxProgress * 0.5f;
			// Progress only grows; a lower value is logged as a warning and dropped.
			if (currProgress < _loadingProgress)
			{
				Debug.LogWarning("Decreased scene loading progress");
				return;
			}

			_loadingProgress = currProgress;
		}

		private bool PushElement(SceneInfo info)
		{
			StackElementData elementData;
			return PushElement(info, out elementData);
		}

		private bool PushElement(SceneInfo info, out StackElementData data)
		{
			// Scenes without stack are never recorded.
			if (!info.stack)
			{
				data = null;
				return false;
			}
			
			// Pushing the scene already on top does nothing, so reloading the same scene does not
			// duplicate its entry.
			StackElementData last = PopElement(false);
			if (last != null && last.info == info)
			{
				data = null;
				return false;
			}

			data = new StackElementData(info);
			_stackElements.Add(data);

			return true;
		}

		private StackElementData PopElement(bool remove)
		{
			if (!_stackElements.Any())
			{
				return null;
			}

			// When the current scene is not stacked it is not the top entry, so nothing is
			// returned or removed.
			if (!_currentSceneInfo.stack)
			{
				return null;
			}
			
			StackElementData last = _stackElements.Last();
			
			if (remove)
			{
				_stackElements.RemoveAt(_stackElements.Count - 1);
			}
			
			return last;
		}

		/// <summary>
		/// Raises SceneSaveData with the "scene" child of the top entry for listeners to fill with
		/// the current scene's state.
		/// </summary>
		public void SaveCurrentSceneState()
		{
			if (_currentSceneInfo == null || !_currentSceneInfo.stack)
			{
				return;
			}

			StackElementData last = PopElement(false);
			if (last == null)
			{
				this.LogError("no data in stack");
				return;
			}

			// Ensures the top entry belongs to the current scene, so state never goes into another
			// scene's entry.
			if (_currentSceneInfo != last.info)
			{
				this.LogError("uncorrect data for scene");
				return;
			}

			this.Log("Save scene state ", _currentSceneInfo);
			Hash data = last.data;
			SceneSaveData.SafeInvoke(data.GetChildOrCreate("scene"));
		}
		
		private void LoadCurrentSceneState()
		{
			if (!_currentSceneInfo.stack)
			{
				return;
			}
			
			StackElementData last = PopElement(false);
			if (last == null)
			{
				this.LogError("no data in stack");
				return;
			}
			
			if (_currentSceneInfo != last.info)
			{
				this.LogError("uncorrect data for scene");
				return;
			}
			
			this.Log("Load scene state ", _currentSceneInfo);
			Hash data = last.data;
			SceneLoadData.SafeInvoke(data.GetChildOrCreate("scene"));
		}

		/// <summary>
		/// Clears data and writes one child per entry, keyed "0", "1" and so on from the bottom up,
		/// each holding the scene and its state Hash.
		/// </summary>
		public void SaveStack(Hash data)
		{
			data.Clear();
			int i = 0;
			foreach (var element in _stackElements)
			{
				Hash dataElement = new Hash();
				dataElement.Set("sceneInfo", element.info);
				dataElement.Set("sceneData", element.data);
				data.Set((i++).ToString(), dataElement);
			}
		}

		public Coroutine LoadStack(Hash data)
		{
			if (sceneLoading)
			{
				this.LogError("Some scene already loading");
				return null;
			}

			return StartCoroutine(C_LoadStack(data));
		}

		/// <summary>
		/// Rebuilds the list from data in key order, then loads the last entry's scene with restore
		/// set, so no new entry is pushed and that scene gets its saved state.
		/// </summary>
		private IEnumerator C_LoadStack(Hash data)
		{
			List<StackElementData> stackElements = new List<StackElementData>();
			
			var sortedPairs = data.ToArraySorted(n => n.Key);
			SceneInfo startSceneInfo = null;
			foreach (var pair in sortedPairs)
			{
				Hash dataElement = pair.Value as Hash;
				
				SceneInfo sceneInfo = dataElement.GetDBItem<SceneInfo>("sceneInfo");
				Hash sceneData = dataElement.GetChild<Hash>("sceneData");
				
				StackElementData elementData = new StackElementData(sceneInfo, sceneData);
				stackElements.Add(elementData);
				startSceneInfo = sceneInfo;
			}

			// The live stack is replaced only after every entry has been read.
			_stackElements.Clear();
			_stackElements.AddRange(stackElements);
			
			yield return StartLoadScene(startSceneInfo, null, null, null, false, true);
		}
		
		#endregion
	}
}
