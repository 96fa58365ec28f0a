/*
 * Drives the active state of every child of this object from one bool property, XORed with the
 * inverse flag. The last applied value is cached in a nullable bool, so the first update always
 * applies and later updates touch the children only when the result flips.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Vellatix.Binding
{
    [AddComponentMenu("Data binding receivers/Children active")]
    public class DataReceiverChildrenActive : DataReceiver
    {
        [SerializeField]
        private bool _inverse;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        /// <summary>
        /// Null until the first update; isActive reads false while it is null.
        /// </summary>
        private bool? _active;

        public bool isActive
        {
            get
            {
                return _active != null && _active.Value;
            }
        }

        protected override bool Init()
        {
            return _sourceProperty.Initialize<bool>();
        }

        protected override void OnUpdateReceiver()
        {
            bool active = PropertyDelegateUtils.Get<bool>(_sourceProperty) ^ _inverse;

            if (_active == null || _active.Value != active)
            {
                _active = active;
                foreach (Transform item in transform.GetChildren())
                {
                    item.gameObject.ChangeActive(active);
                }
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
