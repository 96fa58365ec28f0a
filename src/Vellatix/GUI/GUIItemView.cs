/*
 * Holds one item per view and sends every change through SetItem, which stores the item and its
 * index. It then calls OnUpdateItem for a non-null item or OnClear for null, then
 * OnBehaviourUpdated, and finally raises itemChanged. GUIDBItemView saves its item to a Hash under
 * "dbItem" and loads it back.
 */
using System;
using Vellatix.Json;
using UnityEngine;

namespace Vellatix
{
	public class GUIDBItemView : GUIItemView
	{
		public DBItem dbItem
		{
			get { return GetItem<DBItem>(); }
		}
	
		#region Methods

		public override void OnLoadData(Hash hash)
		{
			// A missing key gives null, which goes through SetItem and clears the view.
			item = hash.GetDBItem<DBItem>("dbItem", null);
		}

		public override void OnSaveData(Hash hash)
		{
			hash.Set("dbItem", dbItem);
		}

		#endregion
	}

	public abstract class GUIItemView : GUIView
	{
		#region Event

		public event Action itemChanged;

		#endregion

		#region Fields

		object _item;

		[SerializeField]
		int _index;

		#endregion

		#region Properties

		public object item
		{
			get { return _item; }
			// Assigning here resets index to 0, because the one-argument SetItem is used.
			set { SetItem(value); }
		}

		public int index
		{
			get { return _index; }
			set { _index = value; }
		}

		public override bool sourceEnabled
		{
			get { return showed && item != null; }
		}

		public bool evenElement
		{
			// Parity uses index % 2, so a negative odd index such as -3 gives -1 and is neither
			// even nor odd.
			get { return index%2 == 0; }
		}

		public bool oddElement
		{
			get { return index%2 == 1; }
		}
  
        #endregion

		#region Methods

		public override void OnParams(object[] args)
		{
			item = args[0];
		}

		public T GetItem<T>()
		{
			return (T)item;
		}

		public void SetItem(object value)
		{
			SetItem(value, 0);
		}

		public void SetItem(object value, int index)
		{
			_item = value;
			_index = index;

			UpdateItem();

			itemChanged.SafeInvoke();
		}

		public void UpdateItem()
		{
			if (_item != null) {
				OnUpdateItem();
			} else {
				OnClear();
			}
			OnBehaviourUpdated();
		}

		protected virtual void OnUpdateItem()
		{
		}

		protected override void OnRefresh()
		{
			// A refresh redraws a present item, but unlike UpdateItem it never calls OnClear or
			// OnBehaviourUpdated.
			if (_item != null) {
				OnUpdateItem();
			}
		}

		public void ClearItem()
		{
			SetItem(null);
		}

		protected virtual void OnClear()
		{
		}

		#endregion
	}
}
