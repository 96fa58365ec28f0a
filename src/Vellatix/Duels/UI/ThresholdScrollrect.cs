/*
 * Nested ScrollRect that waits until the pointer passes _treshold on one axis before choosing who
 * handles the drag. Horizontal movement goes to the nearest parent ScrollRect when this rect
 * scrolls vertically, vertical movement goes to the parent when it scrolls horizontally, and
 * otherwise this rect starts its own drag. The rest of the drag goes to the same receiver, and
 * OnEndDrag clears that choice.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class ThresholdScrollrect : ScrollRect
    {
        /// <summary>
        /// Per-axis pixel thresholds; a zero vector skips the wait and starts the base drag at
        /// once.
        /// </summary>
        [SerializeField]
        private Vector2 _treshold;

        private Vector2 _startPoint;
        private Vector2 _newStartPoint;

        private bool _lockX;
        private bool _lockY;

        private bool _dragStarted;
        private bool _dragParentStarted;

        private ScrollRect _parentScrollRect;

        protected override void Start()
        {
            base.Start();
            // The search starts at the parent because GetComponentInParent also checks this
            // object, which would find this rect itself.
            _parentScrollRect = transform.parent.GetComponentInParent<ScrollRect>();
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData == null || _treshold.magnitude == 0.0f)
            {
                base.OnBeginDrag(eventData);
            }
            else
            {
                // Only the start point is recorded; the choice of receiver waits for OnDrag.
                _startPoint = eventData.position;
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // This rect always ends its own drag, and for any non-null event the parent is also
            // sent OnEndDrag, whichever rect handled the drag.
            base.OnEndDrag(eventData);

            if (eventData == null)
            {
                base.OnEndDrag(eventData);
            }
            else
            {
                _parentScrollRect.OnEndDrag(eventData);
            }

            _dragStarted = false;
            _dragParentStarted = false;

            _lockX = false;
            _lockY = false;
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                base.OnDrag(eventData);
            }
            else if (!_dragStarted)
            {
                var position = eventData.position;

                // The x axis is checked first. Example: with _treshold (20,20), a move of 25 px
                // right and 30 px up is decided by x.
                if (Mathf.Abs(position.x - _startPoint.x) > _treshold.x)
                {
                    _lockY = true;

                    if (vertical)
                    {
                        _parentScrollRect.OnBeginDrag(eventData);
                        _dragParentStarted = true;
                    }
                    else
                    {
                        base.OnBeginDrag(eventData);
                    }

                    _dragStarted = true;
                }
                else if (Mathf.Abs(eventData.position.y - _startPoint.y) > _treshold.y)
                {
                    _lockX = true;

                    if (horizontal)
                    {
                        _parentScrollRect.OnBeginDrag(eventData);
                        _dragParentStarted = true;
                    }
                    else
                    {
                        base.OnBeginDrag(eventData);
                    }

                    _dragStarted = true;
                }
            }
            else if (_dragParentStarted)
            {
                // Once the parent has taken the drag, every later drag event is passed on to it.
                _parentScrollRect.OnDrag(eventData);
            }
            else
            {
                // Once this rect owns the drag, events are forwarded only if it scrolls on some
                // axis.
                if (vertical || horizontal)
                {
                    base.OnDrag(eventData);
                }
            }
        }
    }
}
