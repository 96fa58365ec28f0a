/*
 * One row of a value table: a bool source property, an optional inversion, and the value used
 * while the row is active.
 */
using System;
using UnityEngine;

namespace Vellatix.Binding
{
    [Serializable]
    public abstract class TableValueState<TValue>
    {
        public bool inverse;
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        public PropertyDelegate property;
        public TValue value;

        public bool active
        {
            get
            {
                // XOR with inverse: a true property is active when inverse is false, and a false
                // property is active when inverse is true.
                return property.Get<bool>() ^ inverse;
            }
        }
    }
}
