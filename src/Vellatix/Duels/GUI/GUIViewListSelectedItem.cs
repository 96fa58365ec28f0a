/*
 * Mirrors a sibling GUIList's selection, keeping the selected item and its zero-based index in
 * step with the list in both directions. List changes keep the current item, or fall back to the
 * delegate's default. Selection changes refresh the cache. The saved index goes through save and
 * load and is cleared on hide.
 */
using UnityEngine;
using System;
using System.Linq;
using Vellatix.Collections;
using Vellatix.Json;

namespace Vellatix.Duels {
    [RequireComponent(typeof(GUIList))]
    public class GUIViewListSelectedItem : GUIView {
        [SerializeField] PropertyDelegate _defaultElementProperty;
        public bool resetSelectionOnListChanged = true;


        GUIList _list;
        int _savedItemIndex = -1;

        object _selectedItem;
        public object selectedItem { get { return _selectedItem; } set { SetSelected(value); } }


        public SelectionCollection<object> currentListElements { get { return _list.currentElements; } }
        public bool hasSelected { get { return _selectedItem != null; } }
        public object firstElement { get { return _list.currentElements.FirstOrDefault(); } }
        public bool firstSelected { get { return hasSelected && selectedItem == firstElement;  } }        
        public object lastElement { get { return _list.currentElements.LastOrDefault(); } }
        public bool lastSelected { get { return hasSelected && selectedItem == lastElement;  } }

        int _selectedItemIndex;
        /// <summary>
        /// Exposed one-based, so internal index 0 reads as 1.
        /// </summary>
        public int selectedItemIndex { get { return _selectedItemIndex + 1; } }
        /// <summary>
        /// ElementAtOrDefault returns null when the neighbour index falls outside the list, e.g.
        /// prevElement while index 0 is selected.
        /// </summary>
        public object prevElement { get { return _list.currentElements.ElementAtOrDefault(_selectedItemIndex - 1); } }
        public object nextElement { get { return _list.currentElements.ElementAtOrDefault(_selectedItemIndex + 1); } }
        public int itemsCount { get { return _list.currentElements.Count; } }
        public object savedItem {
            get { return _list.currentElements.ElementAtOrDefault(_savedItemIndex); }
        }

        void Awake() {
            _list = GetComponent<GUIList>();
            _defaultElementProperty.Initialize<object>();
        }

        protected void OnEnable() {
            _list.listChanged += OnListChanged;
            _list.selectionChanged += OnSelectionChanged;
        }

        protected void OnDisable() {
            _list.listChanged -= OnListChanged;
            _list.selectionChanged -= OnSelectionChanged;
        }

        /// <summary>
        /// Applies an initial selection without waiting for a listChanged event.
        /// </summary>
        void Start() {
            OnListChanged();
        }

        void OnListChanged() {
            // With resetting off, list changes leave the selection untouched.
            if(!resetSelectionOnListChanged)
                return;

            var elements = _list.currentElements;

            var item = _selectedItem;
            // The current item is kept only while it is still in the list; the default may itself
            // be null.
            if (item == null || !elements.Contains(_selectedItem)) {
                item = GetDefaultItem();
            }
            SetSelected(item);
        }

        void SetSelected(object item) {
            // The list is written only on change, and an update is raised only when the item or
            // its index differs, so re-selecting the same item at the same position notifies
            // nothing.
            if(item != _list.selectedItem)
                _list.selectedItem = item;
            var index = _list.currentElements.FirstIndexOf(item);
            if(item != _selectedItem || index != _selectedItemIndex) {
                _selectedItem = item;
                _selectedItemIndex = index;
                OnBehaviourUpdated();
            }
        }

        void OnSelectionChanged() {
            var item = _list.selectedItem;
            if (_selectedItem != item) {
                _selectedItem = item;
                // The list already holds this selection, so only the cached item and index are
                // refreshed.
                _selectedItemIndex = _list.currentElements.FirstIndexOf(_selectedItem);
                OnBehaviourUpdated();
            }
        }

        public void ResetSelected () {
            SetSelected(GetDefaultItem());
        }

        public object GetDefaultItem () {
            return _defaultElementProperty.Get<object>();
        }

        public override void OnSaveData (Json.Hash hash) {
            // Save records the current index; load only restores it, defaulting to 0, for
            // savedItem to read, and does not reselect anything.
            _savedItemIndex = _selectedItemIndex;
            hash.Set("savedIndex", _savedItemIndex);
        }

        public override void OnLoadData (Json.Hash hash) {
            _savedItemIndex = hash.GetInt32("savedIndex", 0);
        }

        protected override void OnHide() {
            // Index -1 makes savedItem return null until new data is loaded.
            _savedItemIndex = -1;
        }
    }
}
