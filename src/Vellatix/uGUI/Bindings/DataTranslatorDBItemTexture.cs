/*
 * Exposes the Texture loaded from the tracked DBItem under _key; a change is reported only when
 * the item reference changes.
 */
using Vellatix.Binding;
using UnityEngine;

namespace Vellatix.uGUI.Bindings
{
    public class DataTranslatorDBItemTexture : DataTranslatorDBItemValue
    {
        [SerializeField] private string _key = "Sprite";

        public Texture texture { get { return item.Load<Texture>(_key); } }
    }
}
