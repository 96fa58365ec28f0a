/*
 * Draws the icon of a bound CharacterPartInfo into the sibling RawImage. It hands both to the
 * shared CharacterItemRenderer singleton, so this class only fetches the value and names the
 * target image.
 */
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
    [RequireComponent(typeof(RawImage))]
    [AddComponentMenu("Data binding receivers/uGUI character item renderer")]
    public class DataReceiverRawImage : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Duels.CharacterPartInfo))]
        private PropertyDelegate _sourceProperty;

        private RawImage _rawImage;

        protected override bool Init()
        {
            _rawImage = GetComponent<RawImage>();
            // Returns false when the RawImage is missing or the delegate won't bind to
            // CharacterPartInfo.
            return _rawImage != null && _sourceProperty.Initialize<Duels.CharacterPartInfo>();
        }

        protected override void OnUpdateReceiver()
        {
            var characterPartInfo = PropertyDelegateUtils.Get<Duels.CharacterPartInfo>(_sourceProperty);

            // The part info goes to the renderer without a null check.
            Duels.Singleton<Duels.CharacterItemRenderer>.instance.RenderPartIcon(_rawImage, characterPartInfo);
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
