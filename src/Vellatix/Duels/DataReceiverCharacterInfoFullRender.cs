/*
 * Renders a bound CharacterInfo into the sibling RawImage through CharacterFullRenderer, once.
 * PrepareData starts a render only while rendered is false, and it sets changed for that request.
 * The completion callback sets rendered and calls OnDataChanged, after which PrepareData does
 * nothing. Releasing Space clears rendered and calls PrepareData again to request a fresh render.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(UnityEngine.UI.RawImage))]
    public class DataReceiverCharacterInfoFullRender : DataTranslator
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(CharacterInfo))]
        private PropertyDelegate _itemsProperty;
        public bool rendered
        {
            get;
            private set;
        }


        [SerializeField]
        private float _qualityMultiplier = 1;
        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            return _itemsProperty.Initialize<CharacterInfo>();
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        protected override void PrepareData(ref bool changed)
        {
            // Rendered stays false until the callback runs, so each PrepareData call in that
            // window issues another render request.
            if (!rendered)
            {
                Singleton<CharacterFullRenderer>.instance.RenderCharacter(PropertyDelegateUtils.Get<CharacterInfo>(_itemsProperty),
                    GetComponent<UnityEngine.UI.RawImage>(), _qualityMultiplier, delegate
                {
                    rendered = true;
                    OnDataChanged();
                });
                changed = true;
            }
        }
        #endregion

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Space))
            {
                rendered = false;
                bool changed = false;
                PrepareData(ref changed);
            }
        }
    }
}
