/*
 * Holds the database description of a list view, a module that resolves the item types in those
 * descriptions and prefills shared pools at Start, and the GUIListItem view that GUIList places,
 * feeds and selects. GUIList reads GUIListModule's static caches when choosing a view, then sets
 * list, index and item on it. Show pushes data to GUIItemView components, and UpdateSelection
 * turns selection state into events. The attribute classes carry type and field-name metadata for
 * serialized fields and methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vellatix;

namespace Vellatix
{
	[DBPrefab(typeof(GUIListItem))]
    public class GUIListItemInfo : DBItem
	{
        /// <summary>
        /// GUIListModule.GetListItemType resolves this name into the item type GUIList matches
        /// items against.
        /// </summary>
        [SerializedType]
        public string fullTypeName;
		/// <summary>
		/// Above zero, GUIListModule builds a shared pool prefilled with this many instances;
		/// otherwise lists use their own local pools.
		/// </summary>
		public int poolCount;
	}

    [AttributeUsage(AttributeTargets.Class)]
    public class GUIListItemTypeAttribute : Attribute
    {
        public readonly Type itemType;

        public GUIListItemTypeAttribute(Type itemType)
        {
            this.itemType = itemType;
        }
    }

    public class GUIListModule: MonoBehaviour
    {
		/// <summary>
		/// Static, so every GUIList and module instance shares these caches.
		/// </summary>
		private static readonly Dictionary<GUIListItemInfo, Type>             _listItemsByType       = new Dictionary<GUIListItemInfo, Type>();
		private static readonly Dictionary<GUIListItemInfo, Vellatix.Pooling.Private.Pool> _pools       = new Dictionary<GUIListItemInfo, Vellatix.Pooling.Private.Pool>();

		private void Start()
	    {
		    // Types are resolved for every info up front; shared pools exist only for infos with
		    // poolCount above zero.
		    foreach (var itemInfo in DB.GetItems<GUIListItemInfo>())
		    {
			    GetListItemType(itemInfo);
			    if (itemInfo.poolCount > 0)
			    {
					var prefab = itemInfo.LoadPrefab();
				    var globalPool = Vellatix.Pooling.Private.Pool.CreateLocalPool(prefab);
					globalPool.transform.ResetPRS(transform);
					globalPool.FillElements(itemInfo.poolCount, true);
				    _pools.Add(itemInfo, globalPool);
			    }
		    }
	    }

        public static Type GetListItemType(GUIListItemInfo item)
        {
            Type type;
            // The result is cached whatever LoadTypeOrDefault returns, so each name is resolved
            // only once.
            if (!_listItemsByType.TryGetValue(item, out type))
            {
                type = ReflectionUtils.LoadTypeOrDefault(item.fullTypeName);
                _listItemsByType.Add(item, type);
            }

            return type;
        }

	    public static Vellatix.Pooling.Private.Pool GetPool(GUIListItemInfo itemInfo)
	    {
		    // Null when the info has no shared pool or Start has not run yet; GUIList then falls
		    // back to its local pool.
		    return _pools.GetValue(itemInfo, null);
	    }
    }

	public class GUIListItem : GUIGroupViews
	{
        public event Action                 reposition;
        public event Action                 updateSelection;
        public event Action                 itemSelected;
        public event Action                 itemUnselected;

        /// <summary>
        /// Set by GUIList when it takes the view; selected and Select depend on it.
        /// </summary>
        [HideInInspector]
        public GUIList                      list;
        public GUIListItemInfo              info { get; private set; }
	    /// <summary>
	    /// True only between UpdateItem and the next SetItem or Hide.
	    /// </summary>
	    public override bool                sourceEnabled { get { return _updated; } }

		public  object           item       { get { return _item;  } set { SetItem(value); } }
        /// <summary>
        /// Each assignment notifies through OnDataChanged.
        /// </summary>
        public  int              index      { get { return _index; } set { _index = value; OnDataChanged(); } }
        /// <summary>
        /// Compares by reference with the list's selected view.
        /// </summary>
        public  bool             selected   { get { return list.selectedListItem == this; } }

		private object           _item;       
        private int              _index;
	    private bool             _updated;

		protected override void Init()
		{
			info = this.GetDBItem<GUIListItemInfo>();
		}

		public void SetItem(object value)
		{
			_item    = value;
            _updated = false;
			OnBehaviourUpdated();
		}

        public void Show()
		{
			// Views are shown before item data is pushed to them.
			SendMessageToViews(v => v.Show());
            UpdateItem();
        }

		public void Hide()
		{
			_updated = false;
			SendMessageToViews(v => v.Hide());
        }

		public void OnReposition()
        {
            reposition.SafeInvoke();
        }

		public T GetItem<T>()
		{
			return (T)item;
		}

        public void UpdateItem()
        {
			OnUpdateItem();
			_updated = true;
            OnBehaviourUpdated();
			// Only GUIItemView components on this same GameObject receive item and index; those on
			// other objects are skipped.
			SendMessageToViews<GUIItemView>(v =>
			{
				if (v.gameObject == gameObject)
					v.SetItem(item, index);
			});
        }

		public void ClearItem()
		{
            SendMessageToViews<GUIItemView>(v =>
            {
                if (v.gameObject == gameObject)
                    v.ClearItem();
            });
		}

        [Obsolete("This is legacy method. Use GUIItemView for custom list items actions")]
		virtual protected void OnUpdateItem()
		{

		}

        /// <summary>
        /// Event order: OnUpdateSelection, updateSelection, then exactly one of itemSelected or
        /// itemUnselected.
        /// </summary>
        public void UpdateSelection()
        {
            OnUpdateSelection();
            updateSelection.SafeInvoke();

            if (selected)
                itemSelected.SafeInvoke();
            else
                itemUnselected.SafeInvoke();

            OnBehaviourUpdated();
        }

        virtual protected void OnUpdateSelection()
		{

		}

        public void Select()
        {
	        // Same guard as GUIList.SetSelectedListItem, so a repeat select without canReselect
	        // does nothing instead of logging a warning.
	        if (list.selectedListItem != this || list.canReselect)
		        list.selectedListItem = this;
        }
	}

    [AttributeUsage(AttributeTargets.Field)]
    public class ComponentReferenceAttribute : PropertyAttribute
    {
        /// <summary>
        /// Null when built with the parameterless constructor.
        /// </summary>
        public readonly Type type;
        
        public ComponentReferenceAttribute()
            : this(null)
        {
        }

        public ComponentReferenceAttribute(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializedTypeAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SerializedTypeFilterAttribute : Attribute
    {
        /// <summary>
        /// Null when built with the parameterless constructor.
        /// </summary>
        public readonly string fieldName;

        public SerializedTypeFilterAttribute()
            : this(null)
        {
        }

        public SerializedTypeFilterAttribute(string fieldName)
        {
            this.fieldName = fieldName;
        }
    }
}
