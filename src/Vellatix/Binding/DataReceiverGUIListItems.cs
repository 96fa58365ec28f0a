/*
 * Feeds a list-valued property into the sibling GUIList, optionally in reverse order. Each update
 * compares the incoming list with the GUIList's current elements. A differing list replaces the
 * items, while an identical one only refreshes the existing views.
 */
using UnityEngine;
using System;
using System.Collections;
using Vellatix.Binding;
using System.Collections.Generic;
using Vellatix.Collections;

namespace Vellatix.Binding
{
    [RequireComponent(typeof(GUIList))]
    [AddComponentMenu("Data binding receivers/GUIList items")]
    public class DataReceiverGUIListItems : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(IList))]
        private PropertyDelegate _itemsProperty;
        [SerializeField]
        private bool _invertSort;

        private GUIList _list;

        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            _list = GetComponent<GUIList>();
            return _list != null && _itemsProperty.Initialize<IList>();
        }

        protected override void OnUpdateReceiver()
        {
            IList items = PropertyDelegateUtils.Get<IList>(_itemsProperty);
            if (!IsSameItems(items, _list, _invertSort))
            {
                _list.SetItems(!_invertSort ? items : InvertSort(items));
            }
            else
            {
                _list.UpdateViews();
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        #endregion

        /// <summary>
        /// Returns equal only when the counts match and each element, read in display order, equals
        /// the shown element at the same position. Example: items [A, B, C] with invertSort
        /// compares C, B, A against current elements 0, 1, 2.
        /// </summary>
        private static bool IsSameItems(IList items, GUIList list, bool invertSort)
        {
            SelectionCollection<object> currentItems = list.currentElements;
            if (currentItems.Count != items.Count)
            {
                return false;
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (!object.Equals(GetElementAt(items, i, invertSort), currentItems[i]))
                {
                    return false;
                }
            }
            return true;
        }

        private static object GetElementAt(IList list, int index, bool inverse)
        {
            // With inverse set, index 0 maps to the last element. In a list of three, index 1
            // stays 1 and index 2 maps to 0.
            return inverse ? list[list.Count - 1 - index] : list[index];
        }

        /// <summary>
        /// Yields the elements from last to first, lazily and straight from the source list,
        /// without building a copy.
        /// </summary>
        private static IEnumerable InvertSort(IList list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                yield return list[i];
            }
        }
    }
}
