/*
 * Supplies bound list views with an enumerable of items read through a property delegate. Init
 * sets the delegate up to read an IEnumerable. PrepareData adopts the delegate's collection only
 * while none is held or _forceNewData is set. UpdateItems lets other code push a collection
 * directly; it stores the collection, sets the change flag and raises OnDataChanged. After
 * UpdateItems has run once, HasChanges keeps returning true, so each later PrepareData reports a
 * change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Vellatix.Binding
{
  public class DataTranslatorGUIListItems : DataTranslator 
  {
    #region Properties

    [UnityEngine.SerializeField]
    [PropertyDelegateSettings(typeof(Vellatix.IDataSource), typeof(object))]
    private Vellatix.PropertyDelegate _itemProperty;

    [UnityEngine.SerializeField]
    private bool _forceNewData;

    private IEnumerable _items;

    private bool _hasChanges;

    /// <summary>
    /// Also requires a held collection, so the source stays disabled until a non-null collection
    /// has been adopted or pushed.
    /// </summary>
    public override bool sourceEnabled => base.sourceEnabled && _items != null;

    public IEnumerable items => _items;

    #endregion

    #region Public Methods

    public void UpdateItems(IEnumerable newItems)
    {
      _items = newItems;
      _hasChanges = true;
      OnDataChanged();
    }

    #endregion

    #region Protected Methods

    protected override bool Init()
    {
      return _itemProperty.Initialize<IEnumerable>();
    }

    protected override void PrepareData(ref bool changed)
    {
      var items = _itemProperty.Get<IEnumerable>();
      if (_items == null || _forceNewData)
      {
        // This is a reference comparison. The same collection object with altered contents does
        // not pass it, and neither does null when nothing is held yet.
        if(items != _items)
        {
          UpdateItems(items);
          changed = true;
        }
      }
      if(HasChanges())
      {
        changed = true;
      }
    }

    protected virtual bool HasChanges() => _hasChanges;

    protected override IEnumerable<object> GetDataSources()
    {
      yield return _itemProperty.GetTarget();
    }

    #endregion
  }
}
