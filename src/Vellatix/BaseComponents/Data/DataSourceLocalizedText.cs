/*
 * Exposes the text DBText.Localize returns for a serialized key as a bindable data source, and
 * announces it once at Start.
 */
using UnityEngine;
using Vellatix.Binding;

namespace Vellatix
{
    public class DataSourceLocalizedText : DataSource
    {
        [SerializeField] protected string key;

        void Start()
        {
            OnDataChanged();
        }

        public virtual string localizedText { get { return DBText.Localize(key); } }
    }
}
