/*
 * Pushes one bound object into every GUIItemView on this GameObject. Init collects the views and
 * orders them with the priority-keyed Sort. Each update copies the item into the views that are
 * showing and hold a different item. The views themselves are reported as data sources alongside
 * the bound property's target.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Binding
{
    [RequireComponent(typeof(GUIItemView))]
    [AddComponentMenu("Data binding receivers/GUIItemView item")]
    public class DataReceiverGUIItemView : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
        private PropertyDelegate _itemProperty;
        private GUIItemView[] _views;

        public override bool canUpdateDisabled
        {
            get
            {
                return true;
            }
        }

        protected override bool Init()
        {
            _views = GetComponents<GUIItemView>();
            _views.Sort(v => v.priority);
            return _itemProperty.Initialize<object>();
        }

        protected override void OnUpdateReceiver()
        {
            IDataSource dataSource = (IDataSource)_itemProperty.GetTarget();
            if (!dataSource.sourceEnabled)
                return;

            object item = PropertyDelegateUtils.Get<object>(_itemProperty);

            // The index written is the view's position in the priority-sorted array. A view that
            // already holds an equal item keeps its old index.
            for (int i = 0; i < _views.Length; i++)
            {
                GUIItemView view = _views[i];

                if (view.showed && !object.Equals(view.item, item))
                {
                    view.item = item;
                    view.index = i;
                }
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();

            foreach (GUIItemView view in _views)
            {
                yield return view;
            }
        }
    }
}
