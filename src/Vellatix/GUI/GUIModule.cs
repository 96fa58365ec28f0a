/*
 * Abstract base for a single MonoBehaviour that shows and hides forms described by TItem records.
 * Awake sets up a pool of the records marked pool and then calls Init for subclass setup, but only
 * when MonoBehaviourUtils.CheckInstance accepts this object. Every public Show and Hide overload
 * packs the item, options and args into a ShowData and passes it to the abstract StartShow or
 * StartHide, which subclasses run as coroutines. Subclasses keep an ElementData per item, holding
 * the form, its state and the request now driving it. The query methods read that state through
 * the GetElementData override.
 */
using System;
using System.Linq;
using Vellatix;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Vellatix
{
    public abstract class GUIModule<TItem> : MonoBehaviour where TItem : GUIFormInfo
    {
        /// <summary>
        /// Static fields in a generic class exist once per closed type, so
        /// GUIModule&lt;GUIPopupInfo&gt; has its own instance. Awake passes this field to
        /// CheckInstance by ref, and the instance property only reads it.
        /// </summary>
        private static GUIModule<TItem> _instance = null;
        public static GUIModule<TItem> instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Carries one show or hide request from the public overloads to the subclass coroutine.
        /// ElementData.Stop raises stop when a newer request replaces this one, so a coroutine
        /// still waiting on effects can see that flag and quit.
        /// </summary>
        protected class ShowData
        {
            public TItem item;
            public object[] args;
            public ShowOptions options;
            public string stackTrace;
            public bool stop = false;
        }

        protected class ElementData
        {
            public TItem item;
            public GUIForm<TItem> component;
            public GUIModuleState state;
            public ShowData showData;

            public bool isShowing
            {
                get
                {
                    return state == GUIModuleState.Showing;
                }
            }

            public bool isHiding
            {
                get
                {
                    return state == GUIModuleState.Hiding;
                }
            }

            public bool inProcess
            {
                get
                {
                    return isShowing || isHiding;
                }
            }

            public bool isReady
            {
                get
                {
                    return state == GUIModuleState.Ready;
                }
            }

            public bool isClean
            {
                get
                {
                    return state == GUIModuleState.None;
                }
            }

            /// <summary>
            /// Unchecked cast: it throws InvalidCastException if the stored form is not a T, and it
            /// returns null when no form is held.
            /// </summary>
            public T GetComponent<T>() where T : GUIForm<TItem>
            {
                return (T)component;
            }

            /// <summary>
            /// Always drops the component. clearShowData also forgets the request and resets state
            /// to None, and clearItem forgets the item. For example, Clear(true, false) leaves only
            /// the item set, which is how a hidden popup is reset.
            /// </summary>
            public void Clear(bool clearShowData, bool clearItem = false)
            {
                component = null;

                if(clearShowData)
                {
                    showData = null;
                    state = GUIModuleState.None;
                }

                if(clearItem)
                    item = null;
            }

            public void Ready()
            {
                showData = null;
                state = GUIModuleState.Ready;
            }

            /// <summary>
            /// Flags the pending request so its coroutine exits at its next stop check, then
            /// detaches it. It does nothing when no request is pending.
            /// </summary>
            public void Stop()
            {
                if(showData != null)
                {
                    showData.stop = true;
                    showData = null;
                }
            }
        }


        public virtual bool blocked
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// These events are static, so subscribers hear every module of the same TItem type. C#
        /// lets only the declaring class raise them, which is why subclasses go through the Invoke
        /// helpers below.
        /// </summary>
        public static event Action<TItem> beforeShow, afterShow;
        public static event Action<TItem> beforeHide, afterHide;


        /// <summary>
        /// Init runs only when CheckInstance returns true, so an object it rejects never builds a
        /// pool and never runs subclass setup.
        /// </summary>
        private void Awake()
        {
            if (MonoBehaviourUtils.CheckInstance(this, ref _instance))
            {
                InitPool();
                Init();
            }
        }

        protected virtual void Init()
        {}

        /// <summary>
        /// Creates a Pool object and applies ResetPRS with this module's transform. For each DB
        /// item with pool set, it passes the loaded prefab to PoolUtils.PoolCreate with 1 and
        /// applies ResetPRS with the Pool transform to the result.
        /// </summary>
        private void InitPool()
        {
            Transform poolRoot = new GameObject("Pool").transform;
            poolRoot.ResetPRS(transform);

            DB.GetItems<TItem>().Where(item => item.pool).ForEach(item => PoolUtils.PoolCreate(item.LoadPrefab(), 1).transform.ResetPRS(poolRoot));
        }

        /// <summary>
        /// Takes a clone of the item's prefab from the pool, activates it, and applies ResetPRS
        /// with this module's transform. It returns the T component, which is null if the prefab
        /// has none.
        /// </summary>
        protected T CreateInstance<T>(TItem item) where T : Component
        {
            var prefab = item.LoadPrefab();
            var go = prefab.PoolClone(false);
            go.ChangeActive(true);
            go.transform.ResetPRS(transform);
            return go.GetComponent<T>();
        }

        protected void DestroyInstance(Component component)
        {
            if(component != null)
                PoolUtils.Recycle(component.gameObject);
        }

        #region Show screen
        public virtual ShowOptions GetDefaultShowOptions()
        {
            return ShowOptions.None;
        }

        public Coroutine Show(TItem item)
        {
            return StartShow(item, GetDefaultShowOptions(), null);
        }

        public Coroutine Show(TItem item, ShowOptions options)
        {
            return StartShow(item, options, null);
        }

        public Coroutine Show(TItem item, ShowOptions options, params object[] args)
        {
            return StartShow(item, options, args);
        }

        /// <summary>
        /// All Show overloads end here. The request becomes a ShowData for the subclass StartShow,
        /// whose coroutine is returned so callers can yield on it. Show(item) and Show(item,
        /// options) pass null args.
        /// </summary>
        protected Coroutine StartShow(TItem item, ShowOptions options, params object[] args)
        {
            var data = new ShowData
            {
                item = item,
                options = options,
                args = args
            };

            return StartShow(data);
        }

        protected abstract Coroutine StartShow(ShowData data);
        #endregion // Show screen

        #region Hide screen
        public virtual ShowOptions GetDefaultHideOptions()
        {
            return ShowOptions.None;
        }

        public Coroutine Hide(TItem item)
        {
            return StartHide(item, GetDefaultHideOptions());
        }

        public Coroutine Hide(TItem item, ShowOptions options)
        {
            return StartHide(item, options);
        }

        protected Coroutine StartHide(TItem item, ShowOptions options)
        {
            var data = new ShowData
            {
                item = item,
                options = options
            };

            return StartHide(data);
        }

        protected abstract Coroutine StartHide(ShowData data);
        #endregion // Hide screen

        protected void InvokeBeforeShow(TItem item)
        {
            beforeShow.SafeInvoke(item);
        }

        protected void InvokeAfterShow(TItem item)
        {
            afterShow.SafeInvoke(item);
        }

        protected void InvokeBeforeHide(TItem item)
        {
            beforeHide.SafeInvoke(item);
        }

        protected void InvokeAfterHide(TItem item)
        {
            afterHide.SafeInvoke(item);
        }

        /// <summary>
        /// The base returns null, so until a subclass overrides this, GetComponent gives null,
        /// GetState gives None and IsHided is true for every item.
        /// </summary>
        protected virtual ElementData GetElementData(TItem item)
        {
            return null;
        }

        public GUIForm<TItem> GetComponent(TItem item)
        {
            return GetComponent<GUIForm<TItem>>(item);
        }

        public T GetComponent<T>(TItem item) where T : GUIForm<TItem>
        {
            var data = GetElementData(item);
            return (data != null) ? data.GetComponent<T>() : null;
        }
        public GUIModuleState GetState(TItem item)
        {
            var data = GetElementData(item);
            return (data != null) ? data.state : GUIModuleState.None;
        }

        public bool Showing(TItem item)
        {
            return GetState(item) == GUIModuleState.Showing;
        }

        public bool IsShowed(TItem item)
        {
            return GetState(item) == GUIModuleState.Ready;
        }

        public bool Hiding(TItem item)
        {
            return GetState(item) == GUIModuleState.Hiding;
        }

        public bool IsHided(TItem item)
        {
            return GetState(item) == GUIModuleState.None;
        }
    }
}
