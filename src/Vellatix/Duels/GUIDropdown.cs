/*
 * Drives a dropdown made of child GUIDropdownButton objects. It reads a list of DropdownItem from
 * a bound source, then sizes the children once they exist and collapses to the first item.
 * Collapse leaves only the button matching the given value visible, Expand shows every button, and
 * each view change calls OnDataChanged so bound children refresh. OnSelect routes a chosen item
 * back into Collapse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Vellatix.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    /// <summary>
    /// Possible usage: instantiate 'dropdown' root element (that has GUIDropdown objects), add GUIDropdown.
    /// Specify a list of <see cref="DropdownItem"/>.
    /// set that list as <see cref="PropertyDelegate"/> _source as GUIDropdown and
    /// then make 'dropdown' data source for children elements (like statistic value as data source for GUIProgressBar).
    /// </summary>
    public class GUIDropdown : DataTranslator
    {
        /// <summary>
        /// This bound property yields the DropdownItem sequence, and its target is the only data
        /// source this translator reports.
        /// </summary>
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(IEnumerable<DropdownItem>))]
        private PropertyDelegate _sourceProperty;

        /// <summary>
        /// Height given to each child during the forced collapse; the width comes from this
        /// object's RectTransform.
        /// </summary>
        [SerializeField]
        private int _minHeight = 100;

        public DropdownItem[] items { get; private set; }

        public bool isCollapsed { get; private set; }

        /// <summary>
        /// An empty or unread item list counts as disabled, so bound children see no source until
        /// PrepareData fills items.
        /// </summary>
        public override bool sourceEnabled
        {
            get
            {
                return base.sourceEnabled && items != null && items.Length > 0;
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _sourceProperty.GetTarget();
        }

        protected override void PrepareData(ref bool changed)
        {
            // The source is copied into an array, and its Length is what C_ForceCollapse waits
            // for.
            items = Enumerable.ToArray(PropertyDelegateUtils.Get<IEnumerable<DropdownItem>>(_sourceProperty));

            // isCollapsed starts false, so the first refresh and any refresh while expanded marks
            // a change and starts another forced collapse.
            if (!isCollapsed)
            {
                changed = true;
                StartCoroutine("C_ForceCollapse");
            }
        }

        private IEnumerator C_ForceCollapse()
        {
            // Yields one frame at a time until the child count reaches the item count; with three
            // items it waits until a third child exists.
            while (transform.childCount < items.Length)
            {
                yield return 0;
            }

            // Falls back to a width of 100 when the transform is not a RectTransform.
            float width = (transform as RectTransform) != null ? (transform as RectTransform).sizeDelta.x : 100f;
            ArrayUtils.ForEach(TransformUtils.GetChildren(transform), c =>
            {
                RectTransform trans = c.transform as RectTransform;

                if (trans != null) { trans.sizeDelta = new Vector2(width, _minHeight); }
            });
            // Collapses onto the first item's value, or onto null when there are no items, in
            // which case the collapsed branch of ChangeView hides every button.
            Collapse(Enumerable.FirstOrDefault(Enumerable.Select(items, i => i.item)));
        }

        public void OnSelect(object selected)
        {
            DropdownItem dropdownItem = selected as DropdownItem;

            if (dropdownItem == null)
            {
                return;
            }

            Collapse(dropdownItem.item);
        }

        public void Collapse(object item)
        {
            isCollapsed = true;
            ChangeView(item);
        }

        public void Expand()
        {
            isCollapsed = false;
            ChangeView(null);
        }

        public void ChangeView(object item)
        {
            ArrayUtils.ForEach(GetComponentsInChildren<GUIDropdownButton>(true), b =>
                {
                    var dropdownItem = b.item as DropdownItem;
                    // While collapsed, only the button whose item equals the given value stays
                    // active, and a null value or a button without a DropdownItem is hidden. While
                    // expanded, every button is active.
                    if (dropdownItem != null && item != null && !object.Equals(dropdownItem.item, item) && isCollapsed)
                    {
                        b.gameObject.SetActive(false);
                    }
                    else if (dropdownItem != null && item != null && object.Equals(dropdownItem.item, item) && isCollapsed)
                    {
                        b.gameObject.SetActive(true);
                    }
                    else if (isCollapsed)
                    {
                        b.gameObject.SetActive(false);
                    }
                    else
                    {
                        b.gameObject.SetActive(true);
                    }
                });

            OnDataChanged();
        }

        public class DropdownItem
        {
            public object item;

            public string text;
        }
    }
}
