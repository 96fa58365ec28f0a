using Vellatix.Binding;
using UnityEngine;
using Vellatix.uGUI.Bindings;

namespace Vellatix
{
    /// <summary>
    /// Доступ к DBItem'у на отображении ресурса
    /// </summary>
    public class DataSourceResourceDBItem : DataSource
    {
        /// <summary>
        /// Notifies bindings once at start so they pick up the current item.
        /// </summary>
        void Start()
        {
            OnDataChanged();
        }

        /// <summary>
        /// Resolved from the nearest parent DBResource on every read; nothing is cached.
        /// </summary>
        public DBItem dbItem { get { return GetComponentInParent<DBResource>().item; } }
    }
}
