/*
 * Exposes the Outline effect colour's alpha as a float so it can be animated or bound without
 * touching RGB; the setter fetches the Outline first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Outline))]
    public class PropertyTextOutlineColorAlpha : ComponentDelegate<Outline>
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
