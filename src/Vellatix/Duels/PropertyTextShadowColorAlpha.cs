/*
 * Exposes the alpha of the sibling Shadow's effect color as a float property. Setting it keeps
 * red, green and blue and replaces only the alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Shadow))]
    public class PropertyTextShadowColorAlpha : ComponentDelegate<Shadow>
    {
        public float textAlpha
        {
            get
            {
                return component.effectColor.a;
            }
            set
            {
                CheckComponent();

                Color c = component.effectColor;
                component.effectColor = new Color(c.r, c.g, c.b, value);
            }
        }
    }
}
