/*
 * Sets the sprite of the sibling Image from a bound GUISpriteInfo and can resize the Image to the
 * sprite's native size. Repeated values are ignored by comparing each one with the last value
 * seen.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine.UI;

namespace Vellatix.uGUI.Bindings
{
    [RequireComponent(typeof(Image))]
    [AddComponentMenu("Data binding receivers/uGUI sprite info")]
    public class DataReceiverGUISpriteInfo : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(GUISpriteInfo))]
        private PropertyDelegate _sourceProperty;

        [SerializeField]
        private bool _forceSpriteSize;

        private Image _image;

        private GUISpriteInfo _currentValue;

        protected override bool Init()
        {
            _image = GetComponent<Image>();
            return _image != null && _sourceProperty.Initialize<GUISpriteInfo>();
        }

        protected override void OnUpdateReceiver()
        {
            GUISpriteInfo spriteInfo = PropertyDelegateUtils.Get<GUISpriteInfo>(_sourceProperty);

            if (_currentValue == spriteInfo)
                return;

            // Cached before the null and Image checks, so a null value warns once and then stays
            // silent until a different value arrives.
            _currentValue = spriteInfo;

            if (spriteInfo == null)
            {
                Debug.LogWarning("No GUISpriteInfo", this);
                return;
            }

            if (_image == null)
            {
                Debug.LogError("No Image component", this);
                return;
            }

            _image.sprite = spriteInfo.sprite;
            // With _forceSpriteSize set, SetNativeSize runs after each new sprite and replaces any
            // size set by hand.
            if(_forceSpriteSize)
                _image.SetNativeSize();
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }
    }
}
