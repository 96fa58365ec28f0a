/*
 * Activates or deactivates each GameObject in an assigned array from one bool property XORed with
 * the inverse flag. All entries get the same state. They are touched only on the first update or
 * when the result flips against the cached value.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    [AddComponentMenu("Data binding receivers/Childred array active")]
    public class DataReceiverChildrenArrayActive : DataReceiver
    {
        [SerializeField]
        private bool _inverse;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private GameObject[] _children;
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
            // Example: a source of false with inverse set gives true, so every listed object is
            // activated if the last applied value was false or none.
            bool currentActive = PropertyDelegateUtils.Get<bool>(_sourceProperty) ^ _inverse;

            if (_active == null || _active.Value != currentActive)
            {
                _active = currentActive;
                _children.ForEach(c => c.ChangeActive(currentActive));
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
