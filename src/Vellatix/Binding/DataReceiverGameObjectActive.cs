/*
 * Turns this GameObject on or off from a bool property XORed with the inverse flag. The change is
 * applied only when the result differs from the cached last value. Example: a source of true with
 * inverse set gives false, which deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Binding
{
    [AddComponentMenu("Data binding receivers/GameObject active")]
    public class DataReceiverGameObjectActive : DataReceiver
    {
        [SerializeField]
        private bool _inverse;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        private bool? _active;

        public bool isActive
        {
            get
            {
                return _active != null && _active.Value;
            }
        }

        /// <summary>
        /// Reports enabled from the initialized flag alone. It does not check the GameObject's own
        /// active state, which this receiver itself switches off.
        /// </summary>
        public override bool receiverEnabled
        {
            get
            {
                return initialized;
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
                gameObject.ChangeActive(active);
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
