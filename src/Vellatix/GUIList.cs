/*
 * Abstract Unity component that shows a caller-supplied sequence of objects as pooled GUIListItem
 * views and tracks one selected item. SetItems, AddItems, RemoveItems and Clear all rebuild
 * through UpdateItems. UpdateItems matches new items to existing elements by object.Equals, reuses
 * or recycles views, fixes the selection, then asks the subclass to lay out transforms through
 * UpdateElementsPosition. Each item gets a GUIListItemInfo chosen by its runtime type. Its view is
 * taken from released views first, then from GUIListModule's shared pool, then from a local pool
 * built in CheckInit. Selection changes run through SetSelectedListItem, which refreshes view
 * visuals before raising events, invoking serialized messages and updating data-binding receivers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Vellatix;
using Vellatix.Collections;

namespace Vellatix
{
    public abstract class GUIList : MonoBehaviour, IDataSource, IDebuggable
    {
	    /// <summary>
	    /// Raised by SetSelectedListItem unless the same object stays selected and canReselect is
	    /// off; not raised when UpdateItems clears a removed selection with canSelectNull off.
	    /// </summary>
	    public event Action selectionChanged;
	    /// <summary>
	    /// Raised at the end of every UpdateItems, after selection fix-up and layout.
	    /// </summary>
	    public event Action listChanged;
	    /// <summary>
	    /// Raised after each layout pass, once every list item has received OnReposition.
	    /// </summary>
	    public event Action listReposition;

        public DebugSettings debugSettings;
		public bool sourceEnabled => true;
        /// <summary>
        /// Candidate view descriptions; CheckInit strips null entries, and FindSource picks the
        /// earliest entry that matches an item type.
        /// </summary>
        public GUIListItemInfo[] sourceListItems;
        /// <summary>
        /// When true, a selected item that leaves the list is deselected through
        /// SetSelectedItem(null) with events; when false, the selection fields are just cleared.
        /// </summary>
        public bool                  canSelectNull;
        /// <summary>
        /// Lets the already selected view be selected again and re-raise selection events instead
        /// of being rejected with a warning.
        /// </summary>
        public bool                  canReselect;

        [SerializeField]
        [MessageDelegateSettings(typeof(object))]
        private MessageDelegate[]    _selectionChangedMessages;

        /// <summary>
        /// Current elements in display order, one per entry of the last list passed to UpdateItems.
        /// </summary>
        protected readonly List<ElementData> elements = new List<ElementData>();

        private object              _selectedItem;
        private GUIListItem         _selectedListItem;
        private readonly DataEventReceivers _receivers    = new DataEventReceivers();
        /// <summary>
        /// One pool per source, used only when GUIListModule has no shared pool for that info.
        /// </summary>
        private readonly Dictionary<GUIListItemInfo, Vellatix.Pooling.Private.Pool> _pools       = new Dictionary<GUIListItemInfo, Vellatix.Pooling.Private.Pool>();
        /// <summary>
        /// Views released during UpdateItems; CreateElementData takes matching ones before drawing
        /// from a pool, and leftovers are recycled.
        /// </summary>
        private readonly List<GUIListItem>                    _freeListItems = new List<GUIListItem>();
        /// <summary>
        /// Source lookups cached per item runtime type, including types that matched no source
        /// (stored as null).
        /// </summary>
        private readonly Dictionary<Type, GUIListItemInfo>    _typeView      = new Dictionary<Type, GUIListItemInfo>();

        private bool _isInit;

	    private void Awake()
	    {
		    // UpdateItems also calls CheckInit, so items set before Awake still work; _isInit
		    // keeps the pools from being built twice.
		    CheckInit();
	    }

        /// <summary>
        /// Receives the transforms of elements that have a view, in element order.
        /// </summary>
        abstract protected void    UpdateElementsPosition(Transform[] list);

	    private void CheckInit()
	    {
		    if (_isInit)
			    return;

		    // With no sources left the error is logged but init continues, and every item then
		    // ends up without a view.
		    sourceListItems = sourceListItems.Where(i => i != null).ToArray();
		    if (sourceListItems.Length == 0) 
			    this.LogError("No view sources for " + name);

		    _pools.Clear();
		    foreach (var view in sourceListItems)
		    {
			    var prefab = view.LoadPrefab();
			    var pool   = Vellatix.Pooling.Private.Pool.CreateLocalPool(prefab);
			    pool.transform.ResetPRS(transform);

			    pool.gameObject.ChangeActive(false);
			    _pools.Add(view, pool);
		    }

		    // Subclass hook; runs once, after the local pools exist.
		    Initialization();
		    _isInit = true;
	    }

        private void SetSelectedListItem(GUIListItem listItem)
        {
            // Compared by view reference; a rejected call returns before any state or visual
            // change.
            if (_selectedListItem == listItem && !canReselect)
            {
                this.LogWarning("Can't reselect " + _selectedItem);
                return;
            }

            var oldSelectedListItem = _selectedListItem;
            var oldSelectedItem     = _selectedItem;
            _selectedListItem = listItem;
            // The selected object is always taken from the view, keeping both fields consistent.
            _selectedItem     = listItem == null ? null : listItem.item;

            // UpdateSelection reads list.selectedListItem, so both views are refreshed only after
            // the fields are assigned.
            if (oldSelectedListItem != null)
                oldSelectedListItem.UpdateSelection();

            if (listItem != null)
                listItem.UpdateSelection();

	        OnSelectItemChanged();

            // Uses == on object, i.e. reference equality; if the same object stays selected,
            // visuals refresh but no events, messages or receiver updates fire.
            if (oldSelectedItem == _selectedItem && !canReselect)
                return;

            this.Log("New item selected: " + _selectedItem);
			selectionChanged.SafeInvoke();
	        _selectionChangedMessages.TryInvoke(_selectedItem);

            DataBindingUtils.UpdateReceivers(this);
        }

        private void SetSelectedItem(object item)
        {
            if (item == null)
            {
                SetSelectedListItem(null);
                return;
            }

            // Uses the same object.Equals match as UpdateItems; an item not in the list is logged
            // and leaves the selection untouched.
            var element = GetElementData(item);
            if (element == null)
            {
                this.LogWarning("No list item for: " + item);
                this.LogWarning("In elements: " + elements.PrintAll(e => e.item));
                return;
            }

            SetSelectedListItem(element.listItem);
        }

        protected ElementData GetElementData(object item)
        {
            // Returns the first match, so with duplicate items the earliest element is used.
            return elements.FirstOrDefault(e => object.Equals(e.item, item));
        }

        /// <summary>
        /// Setters go through the selection methods so events fire; getters return the stored
        /// fields.
        /// </summary>
        public object       selectedItem           { get { return _selectedItem; } set { SetSelectedItem(value); } }
        public GUIListItem  selectedListItem       { get { return _selectedListItem; } set { SetSelectedListItem(value); } }
        /// <summary>
        /// Both build a new collection from elements on every get.
        /// </summary>
        public SelectionCollection<GUIListItem> currentListItems   { get { return elements.ToSelectionCollection(e => e.listItem); } }
        public SelectionCollection<object>      currentElements    { get { return elements.ToSelectionCollection(e => e.item); } }

        private void UpdateSelectedElement(UpdateListData data)
        {
            // A selection still present in the new list (compared by Equals) is kept.
            if(selectedItem == null || data.list.Contains(selectedItem))
                return;

            if(canSelectNull)
                SetSelectedItem(null);
            else
            {
                // No events or view refresh here; UpdateItems refreshes the old and new views
                // afterwards by comparing them.
                _selectedItem       = null;
                _selectedListItem   = null;
            }
        }

        protected virtual void OnSelectItemChanged()
        {
        }

        public void UpdateElementsPosition()
        {
	        // Elements created without a view have no transform; layout runs before each view's
	        // OnReposition.
	        UpdateElementsPosition(elements.SelectNotNull(e => e.transform).ToArray());
            for (int i = 0; i < elements.Count; i++)
            {
                var e = elements[i];
                if (e.listItem != null)
                    e.listItem.OnReposition();
            }

            listReposition.SafeInvoke();
        }

        public void SetItems(System.Collections.IEnumerable items)
        {
	        var data = new UpdateListData(items);
            UpdateItems(data);
        }

        public void AddItems(System.Collections.IEnumerable items)
        {
			// Existing items come first, then the new ones; existing matches keep their views
			// through the rebuild.
			var current = new List<object>();
	        current.AddRange(elements.Select(e => e.item));
	        current.AddRange(items.Cast<object>());

	        SetItems(current);
        }

        public void RemoveItems(System.Collections.IEnumerable items)
        {
	        var current       = new List<object>();
	        var removeList    = new List<object>(items.Cast<object>());
	        current.AddRange(elements.Select(e => e.item));
	        // Every occurrence equal to any item in the removal set is dropped.
	        current.RemoveAll(i => removeList.Contains(i));

	        SetItems(current);
        }

        public void Clear()
        {
            // An empty list releases and recycles every view and may clear the selection.
            SetItems(new object[0]);
        }

        protected void UpdateItems(UpdateListData data)
        {
            CheckInit();

            // Remembered so both views can be refreshed at the end if the fix-up changed the
            // selected view.
            var oldListItem = selectedListItem;
            var list        = data.list;

            var newElements       = new ElementData[list.Length];
            var createdElements   = new List<ElementData>();

            // Views of items missing from the new list are released before new elements are
            // created, so CreateElementData can reuse them.
            for (int i = 0; i < elements.Count; i++)
            {
                var old = elements[i];
                if (old.listItem != null && !list.Contains(old.item))
                {    
                    old.listItem.Hide();
                    old.listItem.ClearItem();
                    _freeListItems.Add(old.listItem);
                }
            }

            for (int i = 0; i < list.Length; i++)
            {
                var item = list[i];
                // Example: old [A,B], new [B,C]. B keeps its element at index 0, and A's freed
                // view may go to C if both use the same source.
                var e = elements.FirstOrDefault(oe => object.Equals(oe.item, item));
                if (e == null)
                {
                    e = CreateElementData(item, i);
                    createdElements.Add(e);
                }
                // Reused elements only get their index updated; their views are not shown again.
                RefreshElementData(e, i);
                newElements[i] = e;
            }

			elements.SetItems(newElements);

			if (debugSettings.log)
				this.Log("List updated: " + elements.PrintAll(e => e.item));

            // Freed views that CreateElementData did not reuse go back to their pools.
            foreach (var freeItem in _freeListItems.SelectNotNull())
                freeItem.Recycle();

            _freeListItems.Clear();

            // Only new elements are shown; Show also pushes item data into the view.
            for (int i = 0; i < createdElements.Count; i++)
            {
                var e = createdElements[i];
                if (e.listItem != null)
                    e.listItem.Show();
            }

            UpdateSelectedElement(data);

            OnUpdateItems(data);

            UpdateElementsPosition();

            // Covers the silent-clear path in UpdateSelectedElement, which refreshes no visuals
            // itself.
            if (selectedListItem != oldListItem)
            {
                if (oldListItem != null)
                    oldListItem.UpdateSelection();

                if (selectedListItem != null)
                    selectedListItem.UpdateSelection();
            }

            this.listChanged.SafeInvoke();
            DataBindingUtils.UpdateReceivers(this);
        }

        protected virtual void OnUpdateItems(UpdateListData data)
        {

        }

        /// <summary>
        /// Snapshots the incoming enumerable into an array so it is enumerated once.
        /// </summary>
        protected class UpdateListData
        {
            public readonly object[] list;
            public UpdateListData(System.Collections.IEnumerable list)
            {
				this.list = list.Cast<object>().ToArray();
            }
        }

        /// <summary>
        /// Without a matching source the element keeps no view, transform or index, but it still
        /// occupies its place in elements.
        /// </summary>
        private ElementData CreateElementData(object item, int index)
        {
            var element = new ElementData(item);

            var itemInfo  = GetSource(item);
            if(itemInfo == null)
            {
                this.LogWarning("No source for '" + item + "'", this);
                return element;
            }

            var globalPool      = GUIListModule.GetPool(itemInfo);
            var localPool       = _pools.GetValue(itemInfo, null);
            // Order of preference: a released view with the same GUIListItemInfo, then
            // GUIListModule's shared pool, then the local pool.
            var recycledView    = _freeListItems.FirstOrDefault(i => i.GetDBItem<GUIListItemInfo>() == itemInfo);

            if (recycledView != null)
                _freeListItems.Remove(recycledView);
            else if (globalPool != null)
                recycledView = globalPool.PoolClone<GUIListItem>(transform);
            else
                recycledView = localPool.PoolClone<GUIListItem>(transform);

            recycledView.transform.ResetPRS(transform);
            recycledView.list = this;
            recycledView.index = index;
            // Assigning item calls GUIListItem.SetItem, which clears its updated flag until Show
            // runs UpdateItem.
            recycledView.item = item;
            element.listItem = recycledView;
            element.transform = recycledView.transform;

            return element;
        }

        private void RefreshElementData(ElementData element, int index)
        {
            if (element.listItem != null)
            {
                element.index = index;
                element.listItem.index = index;
            }
        }

        private GUIListItemInfo GetSource(object item)
        {
            // Null items get no source; a type with no match is cached as null, so it is searched
            // only once.
            if (item == null)
                return null;

            var type = item.GetType();
            GUIListItemInfo info;
            if (!_typeView.TryGetValue(type, out info))
            {
                info = FindSource(type);
                _typeView.Add(type, info);
            }

            return info;
        }

        private GUIListItemInfo FindSource(Type itemType)
        {
            foreach (var view in sourceListItems)
            {
                var listItemType = GUIListModule.GetListItemType(view);
                // The first source whose resolved list item type passes CanConvert wins, so
                // sourceListItems order decides when several match.
                if (ReflectionUtils.CanConvert(itemType, listItemType))
                    return view;
            }

            return null;
        }

        /// <summary>
        /// Pairs an item with its view; listItem, transform and index stay unset when no source
        /// matched.
        /// </summary>
        protected class ElementData
        {
            public Transform transform;
            public GUIListItem listItem;
            public int index;
            public readonly object item;

            public ElementData(object item)
            {
                this.item = item;
            }
        }

        /// <summary>
        /// Pushes each element's current item into its view again without rebuilding the list.
        /// </summary>
        public void UpdateViews()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                ElementData e = elements[i];
                if (e.listItem != null)
					e.listItem.UpdateItem();
            }
        }

        protected virtual void Initialization()
        {

        }

        protected void OnDestroy()
        {
            foreach (var e in elements)
            {
                var item = e.listItem;
                // Views for which IsAlive holds are hidden, cleared and recycled.
                if (item.IsAlive())
                {
                    item.Hide();
                    item.ClearItem();
                    item.Recycle();
                }
            }
        }

        /// <summary>
        /// Registry that DataBindingUtils.UpdateReceivers notifies after selection and list
        /// changes.
        /// </summary>
        public DataEventReceivers receivers
        {
            get { return _receivers; }
        }

        DebugSettings IDebuggable.debugSettings
        {
            get { return debugSettings; }
        }
    }
}
