/*
 * Activates or deactivates one assigned GameObject from a bool property XORed with the inverse
 * flag. The last applied value is kept in a nullable bool, so the first update always applies and
 * later ones act only when the result flips.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    [AddComponentMenu("Data binding receivers/One child active")]
    public class DataReceiverChildActive : DataReceiver
    {
        [SerializeField]
        private bool _inverse;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        /// <summary>
        /// The object passed to ChangeActive; nothing here requires it to be an actual child of
        /// this transform.
        /// </summary>
        [SerializeField]
        private GameObject _child;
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
                _child.ChangeActive(active);
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
