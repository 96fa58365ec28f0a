/*
 * Combines several bool properties with And or Or, XORs the result with the inverse flag, and
 * activates or deactivates this GameObject when that result changes. Every property's target is
 * reported as a data source. The cached nullable result makes the first update always apply.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Binding
{
    public class DataReceiverGameObjectActiveMultipleSources : DataReceiver
    {
        public enum Operands
        {
            And,
            Or
        }

        [SerializeField]
        private bool _inverse;
        [SerializeField]
        private Operands operand;
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate[] _sourceProperties;
        private bool? _active;

        public bool isActive
        {
            get
            {
                return _active != null && _active.Value;
            }
        }

        public override bool receiverEnabled
        {
            get
            {
                return initialized;
            }
        }

        #region implemented abstract members of DataReceiver
        protected override bool Init()
        {
            // Fails on a null or empty array. All stops at the first property whose Initialize
            // fails, so the properties after it are left uninitialized.
            return _sourceProperties != null && _sourceProperties.Count() > 0 && _sourceProperties.All(p => p.Initialize<bool>());
        }

        protected override void OnUpdateReceiver()
        {
            bool active = false;
            // Example: sources true and false give false under And and true under Or. With inverse
            // set, these become true and false.
            if (operand == Operands.And)
            {
                active = _sourceProperties.All(p => p.Get<bool>()) ^ _inverse;
            }
            else
            {
                active = _sourceProperties.Any(p => p.Get<bool>()) ^ _inverse;
            }

            if (_active == null || _active.Value != active)
            {
                _active = active;
                gameObject.ChangeActive(active);
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            if (_sourceProperties != null)
            {
                foreach (var p in _sourceProperties)
                {
                    yield return p.GetTarget();
                }
            }
        }
        #endregion
    }
}
