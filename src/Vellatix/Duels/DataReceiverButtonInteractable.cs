/*
 * Mirrors a bool property onto the interactable flag of the Button on the same GameObject. Init
 * fails when no Button is found or when the property cannot be initialized as bool.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    [AddComponentMenu("Data binding receivers/uGUI button interactable")]
    public class DataReceiverButtonInteractable : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(bool))]
        private PropertyDelegate _sourceProperty;
        private UnityEngine.UI.Button _button;

        protected override bool Init()
        {
            _button = GetComponent<UnityEngine.UI.Button>();
            return _button != null && _sourceProperty.Initialize<bool>();
        }

        protected override void OnUpdateReceiver()
        {
            bool value = PropertyDelegateUtils.Get<bool>(_sourceProperty);

            // Written on every update with no cached comparison, so each update reasserts the
            // value.
            _button.interactable = value;
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
