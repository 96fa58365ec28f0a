/*
 * Renders a bound CharacterInfo into the sibling RawImage through CharacterRenderer, on the first
 * update only.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(RawImage))]
    public class DataReceiverCharacterInfoHeadTexture : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterInfo))]
        private PropertyDelegate _itemsProperty;

        private bool _rendered;
        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            return _itemsProperty.Initialize<CharacterInfo>();
        }

        protected override void OnUpdateReceiver()
        {
            // The flag is set right after the request and never cleared, so later changes to the
            // bound CharacterInfo are not rendered. The RawImage is fetched with GetComponent at
            // call time rather than cached.
            if (!_rendered)
            {
                Singleton<CharacterRenderer>.instance.RenderCharacter(PropertyDelegateUtils.Get<CharacterInfo>(_itemsProperty),
                    GetComponent<RawImage>());
                _rendered = true;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        #endregion
    }
}
