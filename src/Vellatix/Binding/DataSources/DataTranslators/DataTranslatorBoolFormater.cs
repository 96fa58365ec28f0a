/*
 * Combines several bool-valued bound properties into one flag and exposes it as value. In And mode
 * every state must be true; in Or mode at least one must be. The result can then be negated. Init
 * prepares each state's delegate for bool, and GetDataSources reports the delegates' targets.
 * PrepareData recomputes the flag and raises changed only when the flag differs from the cached
 * _value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Binding
{
    [AddComponentMenu("Data binding translators/Bool formater")]
    public class DataTranslatorBoolFormater : DataTranslator
    {
        [SerializeField]
        private Mode _mode = Mode.And;

        [SerializeField]
        private BoolState[] _states;

        [SerializeField]
        private bool _inverse;

        private bool _value;

        protected override bool Init()
        {
            // Initialization succeeds only if every delegate initializes. All stops at the first
            // failure, so later delegates are left uninitialized.
            return _states.All(s => s.property.Initialize<bool>());
        }

        public bool value
        {
            get { return _value; }
        }

        protected override void PrepareData(ref bool changed)
        {
            bool newValue = false;

            // Any mode other than And is treated as Or here. With no states, And yields true and
            // Or yields false, before inversion.
            if (_mode == Mode.And)
            {
                newValue = _states.All(p => p.value);
            }
            else
            {
                newValue = _states.Any(p => p.value);
            }
            // Inversion applies after combining. For example, And over true and false gives false,
            // which becomes true.
            if (_inverse)
                newValue = !newValue;
            // When the value is unchanged, changed is left as the caller set it, never reset to
            // false.
            if (newValue != _value)
            {
                _value = newValue;
                changed = true;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            return _states.Select(s => s.property.GetTarget());
        }

        [System.Serializable]
        private class BoolState
        {
            public bool inverse;

            [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
            public PropertyDelegate property;

            /// <summary>
            /// XOR flips this single input before it is combined, so true with inverse set reads as
            /// false.
            /// </summary>
            public bool value { get { return ((PropertyDelegateUtils.Get<bool>(property)) ^ inverse); } }
        }

        private enum Mode
        {
            And = 0x1,
            Or = 2
        };
    }
}
