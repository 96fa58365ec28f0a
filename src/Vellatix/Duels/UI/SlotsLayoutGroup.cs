/*
 * Layout group that moves each loose child into the first slot RectTransform that has no children
 * and sizes the child to that slot. Children that find no free slot are moved under a
 * "___NOT_FITTED" holder created the first time one is needed. Slots and children already inside a
 * slot are skipped. Every layout pass reruns Refresh, which ends by zeroing the position of
 * everything inside the slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class SlotsLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Slot targets in priority order; null entries are skipped, and AddSlot removes them.
        /// </summary>
        [SerializeField] private List<RectTransform> _slots;

        private Transform _notFitted;

        public override void CalculateLayoutInputVertical()
        {
            Refresh();
        }

        public override void SetLayoutHorizontal()
        {
            Refresh();
        }

        public override void SetLayoutVertical()
        {
            Refresh();
        }

        private void Refresh()
        {
            if (_slots == null)
            {
                _slots = new List<RectTransform>();
            }

            var children = rectChildren.ToList();

            for (var i = 0; i < children.Count; i++)
            {
                var element = children[i];

                // A slot that is itself a child of this group is never placed into another slot.
                if (_slots.Contains(element))
                {
                    continue;
                }

                if (element == _notFitted)
                {
                    continue;
                }

                // Children already parented to a slot are left where they are.
                if (element.parent != null && _slots.Contains(element.parent as RectTransform))
                {
                    continue;
                }

                var slot = GetEmptySlot();

                if (slot != null)
                {
                    element.ResetPRS(slot);

                    // With worldPositionStays false, the local values are kept, and then scale,
                    // position and size are set to fill the slot.
                    element.SetParent(slot, false);

                    element.localScale = Vector2.one;
                    element.localPosition = Vector2.zero;
                    element.sizeDelta = slot.sizeDelta;
                }
                else
                {
                    StoreNotFittedItem(element);
                }
            }

            RefreshPositions();
        }

        private RectTransform GetEmptySlot()
        {
            // Chooses the first child-less slot in list order; e.g. slots A holding a child, then
            // B and C empty, gives B.
            var slots = _slots.SelectNotNull().Where(s => s.childCount == 0);
            if (slots.Count() == 0)
            {
                return null;
            }

            return slots.First();
        }

        private void StoreNotFittedItem(Transform item)
        {
            if (_notFitted == null)
            {
                // The holder is created once, on the first overflow, and reused after that.
                _notFitted = new GameObject("___NOT_FITTED").transform;
                _notFitted.ResetPRS(transform);
            }

            item.ResetPRS(_notFitted);
        }

        /// <summary>
        /// Drops null slots, then adds a new slot named from the remaining count, e.g. three live
        /// slots give "Slot.3", attached under this group through ResetPRS.
        /// </summary>
        public void AddSlot()
        {
            _slots = _slots.SelectNotNull().ToList();

            var slot = new GameObject(string.Format("Slot.{0}", _slots.Count));
            var rectTransform = slot.AddComponent<RectTransform>();

            rectTransform.transform.ResetPRS(base.rectTransform);
            _slots.Add(rectTransform);
        }

        private void RefreshPositions()
        {
            _slots.SelectNotNull().ForEach(s =>
            {
                s.GetChildren().ForEach(c =>
                {
                    c.localPosition = Vector2.zero;

                    var cTransform = c as RectTransform;
                    cTransform.anchoredPosition = Vector2.zero;
                });
            });
        }
    }
}
