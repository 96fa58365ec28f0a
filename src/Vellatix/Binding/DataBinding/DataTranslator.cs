/*
 * Both a receiver and a source. It rebuilds its own data when its inputs update, then notifies its
 * own receivers. canUpdateDisabled lets updates through even when inputs are disabled, so the
 * translator can clear its data and pass that on.
 */
using UnityEngine;

namespace Vellatix.Binding
{
    public abstract class DataTranslator : DataReceiver, IDataSource
    {
        bool _hasData;

        readonly DataEventReceivers _dataReceivers = new DataEventReceivers();

        public bool hasData {get{return _hasData;}}
        /// <summary>
        /// Downstream receivers treat the translator as enabled only after it has produced data
        /// from fully enabled inputs.
        /// </summary>
        public virtual bool sourceEnabled {get{return initialized && allSourcesEnabled && hasData;}}
        public override bool canUpdateDisabled {get{return true;}}
        DataEventReceivers IDataSource.receivers {get{return _dataReceivers;}}

        protected void OnDataChanged()
        {
            this.UpdateReceivers();
        }

        protected override void OnUpdateReceiver()
        {
            if (allSourcesEnabled)
            {
                bool changed = false;
                PrepareData(ref changed);

                // The first successful prepare always notifies, even if PrepareData reports no
                // change.
                if (changed || !_hasData)
                {
                    _hasData = true;
                    OnDataChanged();
                }
            }
            else if (_hasData)
            {
                _hasData = false;
                ClearData();
                OnDataChanged();
            }
        }

        protected abstract void PrepareData(ref bool changed);

        protected virtual void ClearData()
        {
        }
    }
}
