/*
 * Sets this transform's local scale to one of two configured vectors, chosen by a bool property.
 * There is no Init override, and the scale is written on every update without comparing it to the
 * current one.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
    public class DataReceiverBoolScaler : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _itemProperty;
        [SerializeField]
        private Vector3 _trueScale;
        [SerializeField]
        private Vector3 _falseScale;

        #region implemented abstract members of DataReceiver

        protected override void OnUpdateReceiver()
        {
            transform.localScale = PropertyDelegateUtils.Get<bool>(_itemProperty) ? _trueScale : _falseScale;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemProperty.GetTarget();
        }

        #endregion
    }
}
