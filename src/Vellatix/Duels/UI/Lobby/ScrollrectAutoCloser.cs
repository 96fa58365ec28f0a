/*
 * Paged horizontal ScrollRect: each child of content is a page, and after a drag the view snaps to
 * the selected page or its neighbour with a short coroutine animation. Recalculate builds a
 * normalized snap position and band for each page. OnDrag hands events to ScrollRect only after
 * the pointer passes _treshhold, and blocks dragging toward a locked neighbour. OnEndDrag and
 * ScrollTo change the page through SelectScreen, which raises the changed messages; C_CloserDrag
 * then animates and raises the drag-ended messages. Awake gives every page a
 * ScrollrectAutoCloserPage so ScrollTo can call Leave and Select on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class ScrollrectAutoCloser : ScrollRect
    {
        /// <summary>
        /// Index of the current page; being serialized, it lets Start open the view on a chosen
        /// page.
        /// </summary>
        [SerializeField]
        private int _selectedScreen;

        /// <summary>
        /// Rebuilt by Recalculate with one entry per content child, indexed like the children.
        /// </summary>
        [SerializeField]
        private List<CloserValues> closerValues;

        [SerializeField, MessageDelegateSettings(typeof(int))]
        private MessageDelegate[] _selectedScreenChangedMessages;

        [SerializeField, MessageDelegateSettings]
        private MessageDelegate[] _dragEndedMessages;

        /// <summary>
        /// Pointer travel in screen pixels that must be exceeded before ScrollRect's own drag
        /// begins.
        /// </summary>
        [SerializeField]
        private float _treshhold;

        private Vector2 _startDragPointerPosition;
        /// <summary>
        /// Set once base.OnBeginDrag has been forwarded during a drag, and cleared in OnEndDrag.
        /// </summary>
        private bool _dragStarted;
        private int _prevSelectedScreen;

        /// <summary>
        /// Running snap animation, stopped before a new drag or scroll starts so two writers don't
        /// compete for horizontalNormalizedPosition.
        /// </summary>
        private Coroutine _closerDragCoroutine;

        /// <summary>
        /// min and max split the 0..1 range into equal bands, one per page; closerValue is the
        /// normalized position the view snaps to for that page.
        /// </summary>
        [Serializable]
        public class CloserValues
        {
            public float min;
            public float max;
            public float closerValue;
        }

        private float _step;
        private ScrollrectAutoCloserPage _currentPage;

        /// <summary>
        /// Page indexes that cannot be reached by dragging toward them or through ScrollTo.
        /// </summary>
        [SerializeField] private int[] _lockedIndexes;

        protected override void Awake()
        {
            base.Awake();

            // Adds a page component to each content child that lacks one, because ScrollTo reads
            // it and calls Leave and Select on it.
            if (content != null)
            {
                content.GetChildren().ForEach(c =>
                {
                    var page = c.GetComponent<ScrollrectAutoCloserPage>();

                    if (page == null)
                    {
                        page = c.gameObject.AddComponent<ScrollrectAutoCloserPage>();
                    }
                });
            }

            Recalculate();
        }

        protected override void Start()
        {
            base.Start();
            Recalculate();
            UpdateScroll();
        }

        public void Recalculate()
        {
            if (closerValues == null)
            {
                closerValues = new List<CloserValues>();
            }
            else
            {
                closerValues.Clear();
            }

            var children = content.GetChildren().ToArray();
            // Example: 4 pages give _step 0.25. With no children, 1.0f/0 makes _step infinity and
            // the list stays empty.
            _step = 1.0f / children.Length;

            for (var i = 0; i < children.Length; i++)
            {
                // First and last pages are pinned to exactly 0 and 1 and the rest are evenly
                // spaced, e.g. 4 pages give 0, 1/3, 2/3, 1; a single page gets 0.
                var currentValue = i == 0 ? 0.0f : i == children.Length - 1 ? 1.0f : 1.0f / (children.Length - 1) * i;

                closerValues.Add(new CloserValues
                {
                    closerValue = currentValue,
                    min = _step * i,
                    max = (i + 1) * _step
                });
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Cancels any snap in progress so it does not fight the user's drag.
            if (_closerDragCoroutine != null)
            {
                StopCoroutine(_closerDragCoroutine);
            }

            if (eventData == null)
            {
                base.OnBeginDrag(eventData);
                return;
            }

            // Only the start point is recorded; base.OnBeginDrag is deferred until OnDrag sees the
            // threshold passed.
            _startDragPointerPosition = eventData.position;
        }

        /// <summary>
        /// Starts at -1 to mean unset; C_CloserDrag fills it in if it is still negative when a snap
        /// finishes.
        /// </summary>
        private float _prevHorizontalPosition = -1;

        public override void OnDrag(PointerEventData eventData)
        {
            if (eventData == null)
            {
                base.OnDrag(eventData);
                return;
            }

            // A positive delta.x drags toward the previous page; if that index is locked, the view
            // is held at the current page's snap point and the event is dropped. Example: selected
            // 2 with 1 locked blocks rightward drags.
            if (eventData.delta.x > 0f && _lockedIndexes.Contains(_selectedScreen - 1))
            {
                horizontalNormalizedPosition = closerValues[_selectedScreen].closerValue;
                return;
            }

            // Same rule toward the next page when dragging left.
            if (eventData.delta.x < 0f && _lockedIndexes.Contains(_selectedScreen + 1))
            {
                horizontalNormalizedPosition = closerValues[_selectedScreen].closerValue;
                return;
            }

            _prevHorizontalPosition = horizontalNormalizedPosition;

            // The first event past the threshold starts ScrollRect's drag, and later events are
            // forwarded as drags, so small pointer jitter never moves the content.
            if ((eventData.position - _startDragPointerPosition).magnitude > _treshhold)
            {
                if (!_dragStarted)
                {
                    base.OnBeginDrag(eventData);
                    _dragStarted = true;
                }
                else
                {
                    base.OnDrag(eventData);
                }
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // When the selected index has no entry, such as with no pages, the end of the drag is
            // ignored, including base.OnEndDrag.
            if (_selectedScreen >= closerValues.Count)
            {
                return;
            }

            base.OnEndDrag(eventData);

            _dragStarted = false;

            // Moves at most one page per drag, and only when the view is at least a tenth of a
            // band from the snap point. Example: 5 pages, _step 0.2, threshold 0.02, selected 2 at
            // 0.5; releasing at 0.56 selects 3, and releasing at 0.49 stays on 2.
            if (Mathf.Abs(closerValues[_selectedScreen].closerValue - horizontalNormalizedPosition) >= _step / 10f)
            {
                if (closerValues[_selectedScreen].closerValue > horizontalNormalizedPosition)
                {
                    // Indexes are clamped at both ends, so dragging past the first or last page
                    // snaps back to it.
                    SelectScreen(_selectedScreen == 0 ? 0 : _selectedScreen - 1);
                }
                else if (closerValues[_selectedScreen].closerValue < horizontalNormalizedPosition)
                {
                    SelectScreen(_selectedScreen == closerValues.Count - 1 ? closerValues.Count - 1 : _selectedScreen + 1);
                }
            }

            // Snaps to the page chosen above, or back to the same page if it did not change.
            _closerDragCoroutine = StartCoroutine(C_CloserDrag(closerValues[_selectedScreen].closerValue));
        }

        /// <summary>
        /// Lerps from the current position to newValue over 0.2 s of Time.time, one step per frame.
        /// The loop ends once within 0.1 of the target, and then the target is set exactly.
        /// </summary>
        private IEnumerator C_CloserDrag(float newValue)
        {
            var startPosition = horizontalNormalizedPosition;
            var startTime = Time.time;

            while (Mathf.Abs(horizontalNormalizedPosition - newValue) > 0.1)
            {
                horizontalNormalizedPosition = Mathf.Lerp(startPosition, newValue, (Time.time - startTime) / 0.2f);

                yield return 0;
            }

            horizontalNormalizedPosition = newValue;

            if (_prevHorizontalPosition < 0)
            {
                _prevHorizontalPosition = horizontalNormalizedPosition;
            }

            // Runs only when the animation finishes, so a snap stopped by a new drag or ScrollTo
            // raises no drag-ended message.
            _dragEndedMessages.TryInvoke();
        }

        /// <summary>
        /// Locked or out-of-range indexes are ignored. Otherwise it selects the page, notifies the
        /// pages, and restarts the snap animation.
        /// </summary>
        public void ScrollTo(int selectedScreen)
        {
            if (_lockedIndexes == null)
            {
                _lockedIndexes = new int[0];
            }

            if (_lockedIndexes.Length > 0 && _lockedIndexes.Contains(selectedScreen))
            {
                return;
            }

            if (selectedScreen >= closerValues.Count)
            {
                return;
            }

            SelectScreen(selectedScreen);

            if (selectedScreen >= content.GetChildren().ToArray().Length)
            {
                return;
            }

            var nextPage = content.GetChildren().ToArray()[selectedScreen].GetComponent<ScrollrectAutoCloserPage>();

            // Page notifications happen only when moving from a known page to a different one; the
            // first call just records the page without calling Select.
            if (_currentPage != null && nextPage != _currentPage)
            {
                _currentPage.Leave();
                nextPage.Select();
            }

            _currentPage = nextPage;

            if (_closerDragCoroutine != null)
            {
                StopCoroutine(_closerDragCoroutine);
            }

            _closerDragCoroutine = StartCoroutine(C_CloserDrag(closerValues[_selectedScreen].closerValue));
        }

        private void UpdateScroll()
        {
            // Jumps without animation; an out-of-range index shows position 0.
            horizontalNormalizedPosition = _selectedScreen >= closerValues.Count ? 0 : closerValues[_selectedScreen].closerValue;
        }

        private bool In(float value, float min, float max)
        {
            return value >= min && value <= max;
        }

        private void SelectScreen(int screenIndex)
        {
            // Returning early on the same index means the changed messages fire only on a real
            // change.
            if (_selectedScreen == screenIndex)
            {
                return;
            }

            _prevSelectedScreen = _selectedScreen;
            _selectedScreen = screenIndex;

            _selectedScreenChangedMessages.TryInvoke(_selectedScreen);
        }

        /// <summary>
        /// Replaces the locked set; the new set is checked on the next drag or ScrollTo.
        /// </summary>
        public void UpdateLockedIndexes(int[] newLockedIndexes)
        {
            _lockedIndexes = newLockedIndexes;
        }
    }
}
