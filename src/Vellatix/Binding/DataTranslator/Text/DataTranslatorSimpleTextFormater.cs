/*
 * Builds text by passing the current values of its argument properties to string.Format with
 * _format. A change is reported only when the result differs from the previous text. Every
 * argument property's target is listed as a data source.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.uGUI.Bindings;
using UnityEngine;

namespace Vellatix.Binding
{
    [AddComponentMenu("Data binding translators/Text simple formater")]
    public class DataTranlatorSimpleTextFormater : DataTranslator
    {
        [SerializeField] private string _format = "{0}";

        [SerializeField, PropertyDelegateSettings(typeof(IDataSource), typeof(object))]
        private PropertyDelegate[] _argsProperties;

        private string _text;

        public string text { get { return _text; } }

        protected override bool Init()
        {
            // Every argument must initialize as object; All stops at the first failure, and an
            // empty array passes.
            return _argsProperties.All(p => p.Initialize<object>());
        }

        protected override void PrepareData(ref bool changed)
        {
            var args = _argsProperties.SelectArray(PropertyDelegateUtils.Get<object>);

            // Example: format "{0}/{1}" with arguments 3 and 10 gives "3/10"; a placeholder index
            // past the argument count makes string.Format throw FormatException.
            var newText = string.Format(_format, args);

            if (newText != _text)
            {
                _text = newText;
                changed = true;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            foreach (var property in _argsProperties)
            {
                yield return property.GetTarget();
            }
        }
    }
}
