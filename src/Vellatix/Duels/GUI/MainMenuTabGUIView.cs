/*
 * Item view for one main menu tab, bound to a MainMenuTab from which the title, icon and lock
 * state are read on demand. Selection, neighbours and width come from the sibling GUIListItem and
 * the parent GUIList. The badge state comes from checkNewStuff, which MainMenuGUIView attaches.
 * The view re-renders on click and whenever a tutorial step completes, since that may lift a lock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MainMenuTabGUIView : GUIItemView
    {
        [SerializeField]
        private int _selectedWidth;
        [SerializeField]
        private int _unselectedWidth;
        /// <summary>
        /// Attached by the owning menu; when it is null, hasNewStuff is false.
        /// </summary>
        public System.Func<bool> checkNewStuff;

        public bool selected
        {
            get
            {
                GUIListItem listItem = GetComponent<GUIListItem>();
                // Without a list item the tab counts as unselected.
                return listItem == null ? false : listItem.selected;
            }
        }

        public Vector2 tabSize
        {
            get
            {
                // Only the width depends on selection; the height part is always 0.
                return new Vector2(selected ? _selectedWidth : _unselectedWidth, 0f);
            }
        }

        public MainMenuTab tab
        {
            get
            {
                return GetItem<MainMenuTab>();
            }
        }

        public string title
        {
            get
            {
                return DBUtils.GetTitle(tab.frame);
            }
        }

        public Sprite icon
        {
            get
            {
                return tab.icon;
            }
        }

        public bool isItLocked
        {
            get
            {
                // Locked only while a step is assigned and not yet completed.
                return tab.lockedByTutorialStep != null && tab.lockedByTutorialStep.IsCompleted() == false;
            }
        }

        public bool hasNext
        {
            get
            {
                GUIListItem listItem = GetComponent<GUIListItem>();
                GUIList list = GetComponentInParent<GUIList>();
                // For example, index 2 in a list of 4 items has a next item; this is false when
                // either component is missing.
                return listItem != null && list != null && listItem.index < (list.currentListItems.Count - 1);
            }
        }

        public bool hasPrev
        {
            get
            {
                GUIListItem listItem = GetComponent<GUIListItem>();
                return listItem != null && listItem.index > 0;
            }
        }

        public bool hasNewStuff
        {
            get
            {
                return checkNewStuff != null && checkNewStuff();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            LocalTutorialController.LocalFrameTutorialStepCompleted += LocalTutorialController_LocalFrameTutorialStepCompleted;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalTutorialController.LocalFrameTutorialStepCompleted -= LocalTutorialController_LocalFrameTutorialStepCompleted;
        }

        private void LocalTutorialController_LocalFrameTutorialStepCompleted()
        {
            // A completed step may unlock this tab, so its lock display is re-rendered.
            OnDataChanged();
        }

        public void Click()
        {
            OnDataChanged();
        }
    }
}
