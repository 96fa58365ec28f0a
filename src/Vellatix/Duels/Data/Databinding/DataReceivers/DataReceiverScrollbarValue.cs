/*
 * Writes a bound float straight into the sibling Scrollbar's value on each update; any clamping or
 * step snapping is left to Scrollbar.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Scrollbar))]
    public class DataReceiverScrollbarValue : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(float))]
        private PropertyDelegate _sourceProperty;

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void OnUpdateReceiver()
        {
            Scrollbar slider = GetComponent<Scrollbar>();
            float target = PropertyDelegateUtils.Get<float>(_sourceProperty);

            slider.value = target;
        }
    }
}
