/*
 * Copies a bound Color onto the sibling Graphic on every update, either whole or keeping the
 * Graphic's current alpha.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine.UI;
using I2.Loc;

namespace Vellatix.uGUI.Bindings
{
    [RequireComponent(typeof(Graphic))]
    [AddComponentMenu("Data binding receivers/uGUI Graphic color")]
    public class DataReceiverGraphicColor : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Color))]
        private PropertyDelegate _sourceProperty;
        [SerializeField]
        private bool _ignoreAlpha;

        private Graphic _graphic;





        /// <summary>
        /// Fails if no Graphic is present or if the property cannot be initialized as Color.
        /// </summary>
        protected override bool Init()
        {
            _graphic = GetComponent<Graphic>();
            return _graphic != null && _sourceProperty.Initialize<Color>();
        }

        protected override void OnUpdateReceiver()
        {
            Color value = PropertyDelegateUtils.Get<Color>(_sourceProperty);
            // Example: with _ignoreAlpha set, a source of (1, 0, 0, 0.2) on a Graphic at alpha 0.8
            // gives (1, 0, 0, 0.8).
            if(_ignoreAlpha)
            {
                _graphic.color = new Color(value.r, value.g, value.b, _graphic.color.a);
            }
            else
            {
                _graphic.color = value;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
