using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix
{
    [DBPrefab(typeof(GameObject))]
    public class AppModuleInfo : DBItem, IAppPlatformable
    {
        public ImplementationAppPlatforms appPlatforms;
        public bool enabled = true;
        public int priority = 10;

        /// <summary>
        /// Exposes appPlatforms as the list that IAppPlatformableUtils.Supported checks.
        /// </summary>
        ImplementationAppPlatforms IAppPlatformable.platforms
        {
            get { return appPlatforms; }
        }
    }

    public class AppModules : MonoBehaviour
    {
        /// <summary>
        /// Type-to-component lookups, emptied once all modules are loaded. Lookups made while
        /// loading, including those that found nothing, are then dropped.
        /// </summary>
        readonly static Dictionary<System.Type, Component> _instanceCache = new Dictionary<System.Type, Component>();

        public static event System.Action OnAllModulesLoaded;

        public bool initOnStart;
        public bool asyncInit;
        public bool initLog;

        static AppModules _instance;
        public static AppModules instance {get {return _instance;}}

        /// <summary>
        /// Goes from 0 to 1 while modules load.
        /// </summary>
        public static float initProgress {get; private set;}

        void Awake()
        {
            CheckInit(false);
        }

        void Start()
        {
            CheckInit(true);
        }

        /// <summary>
        /// Init runs from Awake when initOnStart is false and from Start when it is true. It runs
        /// only for the object that CheckGlobalInstance accepts.
        /// </summary>
        void CheckInit(bool isStart)
        {
            if (isStart == initOnStart)
            {
                if (MonoBehaviourUtils.CheckGlobalInstance(this, ref _instance))
                {
                    if (initLog)
                    {
                        Debug.Log("Init from " + (isStart ? "Start" : "Awake"));
                    }
                    StartCoroutine(C_Initialize());
                }
            }
        }

        IEnumerator C_Initialize()
        {
            initProgress = 0f;
            if (initLog)
            {
                Debug.Log("Init async: " + asyncInit);
            }

            // A module loads when it is enabled and either it or one of its implementations
            // supports this platform. Modules load in priority order.
            var modules = DB.GetItems<AppModuleInfo>().
                Where(m => m.enabled && (m.Supported() || m.HasSupportedImplementation())).
                ToArraySorted(i => i.priority);
            if (initLog)
            {
                Debug.Log("Supported app modules: " + modules.PrintAll());
            }
            
            var totalTime = Time.realtimeSinceStartup;
            var gameTotalTime = Time.time;
            for (int i = 0; i < modules.Length; i++)
            {
                var m = modules[i];

                float time = Time.realtimeSinceStartup;

                // The prefab of the first supported implementation, else the module's own.
                var info = m.GetSupportedImplementationOrSelf();
                var prefab = info.LoadPrefab();
                var instance = prefab.Clone<GameObject>();
                instance.name = m.name;
                instance.transform.ResetPRS(transform);

                if (initLog)
                {
                    Debug.LogFormat("{0} init time: {1:0.00} ms", m.name, ElapsedMilliseconds(time));
                }

                // The share of modules loaded: with 4 modules, progress is 0.5 after the 2nd.
                initProgress = Mathf.InverseLerp(0f, modules.Length, i + 1);
                // Async mode loads one module per frame; otherwise all load within one frame.
                if (asyncInit)
                {
                    yield return 0;
                }
            }

            _instanceCache.Clear();
            initProgress = 1f;

            if (initLog)
            {
                Debug.LogFormat("AppModules init time: {0:0.00} sec", ElapsedSeconds(totalTime));
                Debug.LogFormat("AppModules init game time: {0:0.00} sec", Time.time - gameTotalTime);
                Debug.LogFormat("Total GameObjects: {0}", transform.GetComponentsInChildren<Transform>(true).Length);
                Debug.LogFormat("Total Components: {0}", transform.GetComponentsInChildren<Component>(true).Length);
                Debug.LogFormat("Total DB prefabs: {0}", transform.GetComponentsInChildren<DBResource>(true).Length);
            }
            // Raised only after progress is 1 and the cache is cleared.
            OnAllModulesLoaded.SafeInvoke();
        }

        static float ElapsedSeconds(float from)
        {
            return Time.realtimeSinceStartup - from;
        }

        static float ElapsedMilliseconds(float from)
        {
            return ElapsedSeconds(from) * 1000f;
        }

        public static T GetInstance<T>() where T : Component
        {
            var type = typeof(T);
            Component result;

            // Before an instance exists nothing is cached and the result is null. After that, the
            // first search result is reused, even when it was null.
            if (!_instanceCache.TryGetValue(type, out result))
            {
                if (_instance != null)
                {
                    result = _instance.GetComponentInChildren<T>();
                    _instanceCache.Add(type, result);
                }
            }

            return (T)result;
        }
    }
}
