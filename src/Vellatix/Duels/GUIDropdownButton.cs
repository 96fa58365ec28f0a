/*
 * One option of a GUIDropdown. It exposes its DropdownItem text and the parent's collapsed state.
 * On click it either expands a collapsed parent or, when the parent is already expanded, selects
 * its own GUIListItem.
 */
namespace Vellatix.Duels
{
    public class GUIDropdownButton : GUIItemView
    {
        public GUIDropdown.DropdownItem dropdownItem
        {
            get
            {
                return GetItem<GUIDropdown.DropdownItem>();
            }
        }

        public string itemText { get { return dropdownItem.text; } }

        public bool isCollapsed
        {
            get
            {
                return GetComponentInParent<GUIDropdown>().isCollapsed;
            }
        }

        public void Click()
        {
            if (isCollapsed)
            {
                GetComponentInParent<GUIDropdown>().Expand();
            }
            else
            {
                GetComponent<GUIListItem>().Select();
            }
        }
    }
}
