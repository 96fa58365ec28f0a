/*
 * Renders a bound Character into the sibling RawImage through CharacterFullRenderer and tracks
 * whether a render has finished. PrepareData requests a render while nothing has been rendered yet
 * or when a render is forced. The completion callback marks the character rendered and calls
 * OnDataChanged. Releasing Space clears the flag and requests a new render.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(UnityEngine.UI.RawImage))]
    public class DataReceiverCharacterFullRender : DataTranslator
    {
        public DataReceiverCharacterFullRender()
        {
        }

        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _itemsProperty;
        public bool rendered
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, every PrepareData call requests a new render, even after one has finished.
        /// </summary>
        public bool forceOverrendered;

        [SerializeField]
        private float _qualityMultiplier = 1;

        protected override bool Init()
        {
            return _itemsProperty.Initialize<Character>();
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        protected override void PrepareData(ref bool changed)
        {
            if (!rendered || forceOverrendered)
            {
                Singleton<CharacterFullRenderer>.instance.RenderCharacter(PropertyDelegateUtils.Get<Character>(_itemsProperty),
                    GetComponent<UnityEngine.UI.RawImage>(), _qualityMultiplier, delegate
                {
                    rendered = true;
                    OnDataChanged();
                });
                // Set at request time, before the render completes; the later OnDataChanged call
                // reports completion.
                changed = true;
            }
        }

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
