/*
 * Runs app startup as one coroutine. It removes DisabledRoot objects and shows the loading screen.
 * It then runs each PlatformEnterPoint subclass in turn and clones the app modules prefab.
 * Finally, it waits for App, its profile and GUIGame before destroying itself. Progress is
 * published through the static initProgress.
 */
using System.Collections;
using UnityEngine;
using Vellatix.Duels;

namespace Vellatix {
	public class AppEntryPoint : MonoBehaviour {
		/// <summary>
		/// Module progress fills 0 to 0.75 and scene progress fills 0 to 0.25. For example, modules
		/// at 0.5 give 0.5×0.75 = 0.375. Scene progress is always passed as 0 here, so the value
		/// tops out at 0.75 until it is set to 1.0.
		/// </summary>
		public const float AppModulesMaxProgress = 0.75f;
		public const float SceneMaxProgress = 0.25f;

		public GameObject appModulesPrefab;
		public GameObject loadingScreen;

		public static float initProgress { get; private set; }

		void Awake() {
			Application.runInBackground = true;
		}

		void Start() {
			DontDestroyOnLoad(gameObject);
			StartCoroutine(C_Init());
		}

		IEnumerator C_Init() {
			initProgress = 0.0f;

			var disabledRoots = FindObjectsOfType<DisabledRoot>();
			foreach(var r in disabledRoots) {
				Destroy(r.gameObject);
				// Destroys one object per frame.
				yield return 0;
			}

			Debug.Log("Show GUI on:" + Time.realtimeSinceStartup);
			loadingScreen.ChangeActive(true);
			yield return 0;

			// Stepping the nested enumerator inside this coroutine makes every enter point finish
			// before the app modules are created.
			var platformInit = C_InitPlatform();
			while(platformInit.MoveNext()) yield return platformInit.Current;

			Debug.Log("Create app modules on: " + Time.realtimeSinceStartup);
			var app = appModulesPrefab.Clone<GameObject>();
			app.name = appModulesPrefab.name;

			while(AppModules.initProgress < 1.0f) {
				UpdateProgress(AppModules.initProgress, 0.0f);
				yield return 0;
			}
			UpdateProgress(1.0f, 0.0f);

			while(App.instance == null || App.instance.profile == null) yield return 0;
			while(GUIGame.instance == null) yield return 0;

			initProgress = 1.0f;
			Destroy(gameObject); // Remove self!
		}

		void UpdateProgress(float appProgress, float sceneProgress) {
			initProgress = appProgress*AppModulesMaxProgress + sceneProgress*SceneMaxProgress;
		}

		IEnumerator C_InitPlatform() {
			var types = ReflectionUtils.GetChildrenTypes(typeof(PlatformEnterPoint));
			foreach(var type in types) {
				var go = new GameObject(type.Name);
				go.transform.ResetPRS(transform);
				Debug.Log("Platform enter point " + type.Name + " on: " + Time.realtimeSinceStartup, go);
				var enterPoint = (PlatformEnterPoint)go.AddComponent(type);
				enterPoint.Init();
				// Enter points run one after another. Startup waits here until each one sets done.
				while(!enterPoint.done) {
					yield return 0;
				}
			}
			Debug.Log("Platform enter points initialized on: " + Time.realtimeSinceStartup);
		}
	}
}
