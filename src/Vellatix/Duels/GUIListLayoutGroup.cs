/*
 * A GUIList that leaves positioning to a LayoutGroup: it orders child transforms by each item's
 * list index and then requests a layout rebuild.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class GUIListLayoutGroup : GUIList
    {
        private LayoutGroup _layout;

        public object firstItem
        {
            get
            {
                // Null before any elements were set.
                if (currentElements == null)
                {
                    return null;
                }
                return currentElements.First();
            }
        }

        private void Awake()
        {
            this._layout = base.GetComponent<LayoutGroup>();
        }

        protected override void UpdateElementsPosition(Transform[] list)
        {
            list.ForEach(delegate (Transform t)
            {
                GUIListItem listItem = t.GetComponent<GUIListItem>();
                if (listItem != null)
                {
                    // LayoutGroups arrange children by sibling order, so the item with index 0 is
                    // laid out first.
                    t.SetSiblingIndex(listItem.index);
                }
            });
            RectTransform rt = base.transform as RectTransform;
            if (rt != null)
            {
                // Only marks the layout as dirty; it is rebuilt on the next canvas update.
                LayoutRebuilder.MarkLayoutForRebuild(rt);
            }
        }
    }
}
