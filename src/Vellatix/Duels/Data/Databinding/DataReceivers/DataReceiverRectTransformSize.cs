/*
 * Sets the RectTransform's sizeDelta from a bound Vector2, but only on the axes enabled by
 * _horizontal and _vertical; any disabled axis keeps its current size.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.Duels
{
    /// <summary>
    /// changes the size of the tranform
    /// </summary>

    [RequireComponent(typeof(RectTransform))]
    public class DataReceiverRectTransformSize : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Vector2))]
        private PropertyDelegate _sourceProperty;

        [SerializeField]
        private bool _horizontal;

        [SerializeField]
        private bool _vertical;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
            RectTransform rT = GetComponent<RectTransform>();

            Vector2 size = rT.sizeDelta;
            Vector2 finalSize = PropertyDelegateUtils.Get<Vector2>(_sourceProperty);
			                         
			// Example: the current size is (100, 50) and the bound value is (300, 80); with only
			// _horizontal set, this gives (300, 50).
			rT.sizeDelta = new Vector2(!_horizontal ? size.x : finalSize.x, !_vertical ? size.y : finalSize.y);
        }
    }
}
