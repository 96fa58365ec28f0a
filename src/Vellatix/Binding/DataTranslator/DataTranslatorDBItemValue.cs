/*
 * Base translator that reads a DBItem from a bound source property and reports a change when the
 * item reference differs or when a subclass says its derived value changed. Subclasses build their
 * values from item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Binding
{
    public abstract class DataTranslatorDBItemValue : DataTranslator
    {
        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(DBItem))]
        private PropertyDelegate _itemProperty;

        private DBItem _item;

        /// <summary>
        /// Also reports disabled until PrepareData has read a non-null item.
        /// </summary>
        public override bool sourceEnabled { get { return base.sourceEnabled && _item != null; } }

        public DBItem item { get { return _item; } }

        protected override bool Init()
        {
            return _itemProperty.Initialize<DBItem>();
        }

        protected override void PrepareData(ref bool changed)
        {
            var dbItem = _itemProperty.Get<DBItem>();

            if (dbItem != _item)
            {
                _item = dbItem;

                changed = true;
            }

            // Lets subclasses force a change even when the item is unchanged; the default returns
            // false.
            if (HasChanges())
            {
                changed = true;
            }
        }

        protected virtual bool HasChanges()
        {
            return false;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();
        }
    }
}
