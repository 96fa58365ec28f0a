/*
 * Exposes the Text colour's alpha as a float so it can be animated or bound without changing RGB;
 * the setter fetches the Text first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(Text))]
    public class PropertyTextColorAlpha : ComponentDelegate<Text>
    {
        public float textAlpha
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
