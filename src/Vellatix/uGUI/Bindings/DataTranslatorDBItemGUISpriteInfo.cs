/*
 * Exposes the GUISpriteInfo loaded from the tracked DBItem under _key, "Sprite" by default;
 * HasChanges returns true, so every PrepareData reports a change.
 */
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.uGUI.Bindings
{
    public class DataTranslatorDBItemGUISpriteInfo : DataTranslatorDBItemValue
    {
        [SerializeField] private string _key = "Sprite";

        public GUISpriteInfo spriteInfo { get { return item.Load<GUISpriteInfo>(_key); } }

        protected override bool HasChanges()
        {
            return true; 
        }
    }
}
