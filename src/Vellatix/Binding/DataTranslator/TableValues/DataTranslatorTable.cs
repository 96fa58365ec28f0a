/*
 * Maps several boolean source properties to one value. States are checked in array order, the
 * first active one supplies the value, and _defaultValue is used when none is active. A change is
 * reported only when the chosen value differs by object.Equals from the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vellatix.Binding
{
    public abstract class DataTranslatorTable<TValue, TState> : DataTranslator 
        where TState : TableValueState<TValue>
    {
        [SerializeField]
        private TValue _defaultValue;
        [SerializeField]
        private TState[] _states;

        private TValue _value;

        public TValue value { get { return _value; } }

        protected override bool Init()
        {
            // All stops at the first property that fails to initialize as bool; an empty array
            // passes.
            return _states.All(s => s.property.Initialize<bool>());
        }

        protected override void PrepareData(ref bool changed)
        {
            var currentValue = GetCurrentValue();

            // On the first pass _value is default(TValue), so a current value equal to that
            // default is not reported as a change.
            if (!object.Equals(_value, currentValue))
            {
                changed = true;
                _value = currentValue;
            }
        }

        private TValue GetCurrentValue()
        {
            // Array order sets priority: an earlier active state hides every later one.
            foreach(var state in _states)
            {
                if (state.active)
                {
                    return state.value;
                }
            }

            return _defaultValue;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            return _states.Select(s => s.property.GetTarget());
        }
    }
}
