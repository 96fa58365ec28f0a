/*
 * Base component for providers of bound data. Subclasses call OnDataChanged to push updates to
 * registered receivers, and OnSourceEnableChanged to report a change in availability.
 */
using UnityEngine;

namespace Vellatix.Binding
{
    public abstract class DataSource : MonoBehaviour, IDataSource
    {
        readonly DataEventReceivers _dataReceivers = new DataEventReceivers();

        public virtual bool sourceEnabled {get{return true;}}
        DataEventReceivers IDataSource.receivers {get{return _dataReceivers;}}

        protected virtual void OnDataChanged()
        {
            this.UpdateReceivers();
        }

        bool? _isEnabled;

        protected virtual void OnSourceEnableChanged()
        {
            var isEnabled = sourceEnabled;
            // The first call always notifies because _isEnabled starts null; later calls notify
            // only when sourceEnabled actually flips.
            if (_isEnabled.HasValue && _isEnabled.Value == isEnabled) {return;}
            _isEnabled = isEnabled;
            OnDataChanged();
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
