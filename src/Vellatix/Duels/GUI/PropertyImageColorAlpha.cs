/*
 * Exposes the Image's alpha as a float so it can be animated or bound without changing RGB; the
 * setter fetches the Image first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Image))]
    public class PropertyImageColorAlpha : ComponentDelegate<Image>
    {
        public float imageAlpha
        {
            get
            {
                return component.color.a;
            }
            set
            {
                CheckComponent();
                Color c = component.color;
                component.color = new Color(c.r, c.g, c.b, value);
            }
        }
    }
}
