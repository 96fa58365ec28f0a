using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{

    [RequireComponent(typeof(ScrollrectAutoCloser))]
    public class DataReceiverScrollrectAutoCloserValue : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(int))]
        private PropertyDelegate _sourceProperty;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
            var scroller = GetComponent<ScrollrectAutoCloser>();            
            // Forwards the bound int unchanged to the sibling ScrollrectAutoCloser's ScrollTo on
            // every update; RequireComponent keeps that component present.
            scroller.ScrollTo(PropertyDelegateUtils.Get<int>(_sourceProperty));
        }
    }
}
