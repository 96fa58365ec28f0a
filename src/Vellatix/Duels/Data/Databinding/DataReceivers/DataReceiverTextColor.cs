using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    /// <summary>
    /// Text color receiver:
    ///     clean class name 
    ///     listed in the Add Component dropdown menu
    ///     always keeps the alpha of the text
    /// </summary>

    [RequireComponent(typeof(Text))]
    [AddComponentMenu("Data binding receivers/uGUI text color")]
    public class DataReceiverTextColor : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Color))]
        private PropertyDelegate _sourceProperty;

        private Text _text;

        protected override bool Init()
        {
            _text = GetComponent<Text>();

            // Fails when the Text is missing or the property cannot bind as a Color.
            return _text != null && _sourceProperty.Initialize<Color>();
        }

        protected override void OnUpdateReceiver()
        {
            Color value = PropertyDelegateUtils.Get<Color>(_sourceProperty);

            // The bound alpha is ignored, so this can sit alongside DataReceiverTextAlpha without
            // the two overwriting each other.
            _text.color = new Color(value.r, value.g, value.b,_text.color.a);
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
