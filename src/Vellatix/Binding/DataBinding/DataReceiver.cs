/*
 * Base component for consumers of bound data. Awake runs the subclass Init; only if it succeeds
 * does it collect the data sources, drop duplicates and non-IDataSource objects, and register with
 * each. OnDestroy unregisters from them. UpdateReceiver calls OnUpdateReceiver and raises
 * receiverUpdated, but only when every source is enabled or the subclass allows updates while
 * disabled. OnEnable triggers an immediate update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vellatix.Binding
{
    public abstract class DataReceiver : MonoBehaviour, IDataReceiver
    {
        public int priority;

        [NonSerialized]
        bool _initialized = false;
        IDataSource[] _dataSources;

        public event Action receiverUpdated;

        public bool initialized {get{return _initialized;}}
        public virtual bool canUpdateDisabled {get{return false;}}

        /// <summary>
        /// False before sources are collected or after a failed Init; true when the collected list
        /// is empty.
        /// </summary>
        public bool allSourcesEnabled {get{
            if (_dataSources == null) {return false;}
            for (int i = 0; i < _dataSources.Length; i++)
            {
                if (!_dataSources[i].sourceEnabled)
                {
                    return false;
                }
            }
            return true;
        }}
        /// <summary>
        /// Sources skip receivers that are uninitialised or inactive in the hierarchy.
        /// </summary>
        public virtual bool receiverEnabled {get{return _initialized && isActiveAndEnabled;}}

        int IDataReceiver.priority {get{return priority;}}

        void Awake()
        {
            _initialized = Init();

            // Returning here leaves _dataSources null, so OnDestroy has nothing to unregister.
            if (!_initialized)
            {
                Debug.LogError("Cant initialize receiver " + GetType().Name + "\n" + transform.GetPath(), this);
                return;
            }

            // The HashSet ensures the receiver is added only once to a source listed twice.
            _dataSources = new HashSet<IDataSource>(GetDataSources().SelectOfType<IDataSource>()).ToArray();

            for (int i = 0; i < _dataSources.Length; i++)
            {
                _dataSources[i].AddReceiver(this);
            }
        }

        void OnDestroy()
        {
            if (_dataSources != null)
            {
                for (int i = 0; i < _dataSources.Length; i++)
                {
                    _dataSources[i].RemoveReceiver(this);
                }
            }
        }

        protected virtual bool Init()
        {
            return true;
        }

        public void UpdateReceiver()
        {
            if (canUpdateDisabled || allSourcesEnabled)
            {
                OnUpdateReceiver();
                receiverUpdated.SafeInvoke();
            }
        }

        protected abstract void OnUpdateReceiver();

        protected abstract IEnumerable<object> GetDataSources();

        /// <summary>
        /// Refreshes on enable, because updates sent while the component was inactive were skipped.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (receiverEnabled)
            {
                UpdateReceiver();
            }
        }

        protected virtual void OnDisable()
        {
        }
    }
}
