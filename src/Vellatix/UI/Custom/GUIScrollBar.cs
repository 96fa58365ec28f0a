/*
 * Scrollbar whose value is capped at maxValue. SetValue sets the value below the cap, or sets it
 * to the cap and raises blockDrag. Upward drags are refused once the value reaches the cap or
 * while blockDrag is set, and downward drags, pointer up and pointer exit clear blockDrag.
 * Example: maxValue 0.8 and SetValue(0.9) give value 0.8 with blockDrag true, so upward drags are
 * ignored until released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.UI
{
    [ExecuteInEditMode]
    public class GUIScrollBar : Scrollbar
    {
        private bool _yIsSet;

        public float maxValue = 1;

        /// <summary>
        /// Last pointer y of an accepted upward drag; read only after _yIsSet becomes true.
        /// </summary>
        private float _y = -1;

        public bool isDragged
        {
            get;
            private set;
        }

        public bool blockDrag
        {
            get; 
            private set;
        }

        public void SetValue(float newValue)
        {   
            if (newValue < maxValue)
            {
                value = newValue;
                blockDrag = false;
            }
            else
            {
                blockDrag = true;
                value = maxValue;
            }
        }
        
        public override void OnDrag(PointerEventData eventData)
        {
            // A drag counts as upward if the pointer moved up this event or is above the last
            // recorded y.
            if (eventData.delta.y > 0 || (_yIsSet && eventData.position.y > _y))
            {
                if (maxValue <= value)
                {
                    // At the cap the bar turns non-interactable and is pinned to maxValue.
                    interactable = false;
                    value = maxValue;
                }
                else if (!blockDrag)
                {
                    interactable = true;
                    if (!_yIsSet)
                    {
                        _yIsSet = true;
                    }
                    _y = eventData.position.y;
                    base.OnDrag(eventData);
                }
            }
            else
            {
                // Any other drag makes the bar interactable again, so leaving the cap by dragging
                // down unlocks it.
                interactable = true;
                blockDrag = false;
                base.OnDrag(eventData);
            }
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            blockDrag = false;
            base.OnPointerExit(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            blockDrag = false;
            base.OnPointerUp(eventData);
        }
    }
}
