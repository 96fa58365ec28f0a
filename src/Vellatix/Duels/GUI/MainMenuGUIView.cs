/*
 * Builds the main menu as a scrolled row of pages and keeps the tab selection, tutorial locks and
 * "new stuff" badges in step with it. On show it destroys the old pages and clones one frame
 * prefab per configured frame info into the scroll content. It sizes each page and attaches badge
 * checks to the matching tab views. It then waits until the scroll rect reports a drag end before
 * hiding the loading screen. The selection changes through tab clicks (OnSelect and OnSelectIndex)
 * or scrolling, and _fromMe separates the two. The selected index survives hide and show through a
 * static cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MainMenuGUIView : GUIView
    {
        /// <summary>
        /// Position in tabs and _frameInfos of the page on screen; OnShow replaces it with
        /// _cachedIndex when one was saved.
        /// </summary>
        [SerializeField]
        private int _selectedTabIndex;
        [SerializeField]
        private GUIFrameInfo[] _frameInfos;
        [SerializeField]
        private RectTransform _content;
        [SerializeField]
        private ScrollrectAutoCloser _scrollRect;
        /// <summary>
        /// Frames cloned in the last C_CreateTabs pass, in the same order as _frameInfos.
        /// </summary>
        private List<GUIFrame> _spawnedFrames;
        /// <summary>
        /// True when the index was just set by this view, so the next OnScrollDragEnded only clears
        /// it instead of refreshing again.
        /// </summary>
        private bool _fromMe = true;
        /// <summary>
        /// Static, so the last selection outlives this instance; -1 means nothing was saved yet and
        /// the serialized index is kept.
        /// </summary>
        private static int _cachedIndex = -1;
        /// <summary>
        /// True while pages are rebuilt; OnScrollDragEnded ignores every call in that window, so
        /// loaded cannot be set early.
        /// </summary>
        private bool _creatingTabs = true;
        /// <summary>
        /// Frame info of the page holding a RankBaseGUIView; its position is compared with the
        /// selected index to drive the ranking badge.
        /// </summary>
        private GUIFrameInfo _rankingTab;

        public MainMenuTab[] tabs
        {
            get
            {
                // Loads the tab stored under "Tab" for each frame info, so tabs[i] pairs with
                // _frameInfos[i]; a new array is built on every read.
                return _frameInfos.Select(f => DBUtils.Load<MainMenuTab>(f, "Tab")).ToArray();
            }
        }

        public MainMenuTab selectedTab
        {
            get
            {
                // An index past the end falls back to the first tab, and an empty list gives null;
                // for example, with 3 tabs, index 5 yields tabs[0].
                return tabs.Length > 0 ? selectedTabIndex >= tabs.Length ? tabs[0] : tabs[selectedTabIndex] : null;
            }
        }

        public int selectedTabIndex 
        {
            get { return _selectedTabIndex; }
        }

        public bool loaded { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            LocalTutorialController.LocalFrameTutorialStepCompleted += UpdateLockedScreens;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            LocalTutorialController.LocalFrameTutorialStepCompleted -= UpdateLockedScreens;
        }

        private void UpdateLockedScreens()
        {
            List<int> indexes = new List<int>();
            // Collects the positions of tabs whose unlocking tutorial step is still incomplete; a
            // tab with no step is never locked.
            tabs.Where(t => t.lockedByTutorialStep != null && t.lockedByTutorialStep.IsCompleted() == false).ForEach(t =>
            {
                if (t != null)
                {
                    indexes.Add(tabs.FirstIndexOf(t));
                }
            });
            _scrollRect.UpdateLockedIndexes(indexes.ToArray());
        }

        private void Start()
        {
            OnDataChanged();
            UpdateLockedScreens();
        }

        protected override void OnShow()
        {
            // Cleared so that C_CreateTabs waits for a fresh drag-end report before it finishes.
            loaded = false;
            Singleton<GUIGame>.instance.ShowDefaultLoadingScreen();
            // Restores the index saved by OnHide and marks the change as internal, so the first
            // drag end after the rebuild does not refresh a second time.
            if (_cachedIndex != -1)
            {
                _selectedTabIndex = _cachedIndex;
                this._fromMe = true;
            }
            // base.OnShow, hiding the loading screen and the final refresh run only after every
            // page exists and loaded is true.
            StartCoroutine(C_CreateTabs(delegate
            {
                base.OnShow();
                Singleton<GUIGame>.instance.HideDefaultLoadingScreen();
                OnDataChanged();
            }));
        }

        private IEnumerator C_CreateTabs(Action onFinish)
        {
            this._creatingTabs = true;
            // Destroy takes effect at the end of the frame, so the yield below lets the old pages
            // go before the new ones are added.
            _content.GetChildren().ForEach(c => Destroy(c.gameObject));
            if (this._spawnedFrames == null)
            {
                this._spawnedFrames = new List<GUIFrame>();
            }
            else
            {
                this._spawnedFrames.Clear();
            }
            yield return 0;
            foreach (GUIFrameInfo frameInfo in _frameInfos)
            {
                GUIFrame frame = DBUtils.Load<GUIFrame>(frameInfo, "Prefab").Clone();
                ScrollrectAutoCloserPage scrollPage = frame.GetComponent<ScrollrectAutoCloserPage>();
                if (scrollPage == null)
                {
                    scrollPage = frame.gameObject.AddComponent<ScrollrectAutoCloserPage>();
                }
                frame.transform.SetParent(this._content);
                // SetParent keeps the world transform, so the scale is reset to keep a parent's
                // scale from shrinking or stretching the page.
                frame.transform.localScale = Vector3.one;
                GUIScreenSize frameScreenSize = frame.gameObject.AddComponent<GUIScreenSize>();
                frameScreenSize.heightAdditional = -298;
                LayoutElement layoutElement = frame.gameObject.AddComponent<LayoutElement>();
                // Waits a frame so the frame's RectTransform size has settled before it is copied
                // into preferredHeight.
                yield return 0;
                layoutElement.preferredHeight = frame.GetComponent<RectTransform>().sizeDelta.y;

                this._spawnedFrames.Add(frame);

                // Inventory pages use the profile's unseen flag for their badge, mastery pages
                // their own unseen check, and ranking pages a seen-rank comparison.
                if (frame.GetComponent<InventoryGUIView>())
                {
                    SetTabCallback(frameInfo, Singleton<ProfileLocalData>.instance.HasUnseen);
                }
                else if (frame.GetComponent<MasteriesGUIView>())
                {
                    SetTabCallback(frameInfo, frame.GetComponent<MasteriesGUIView>().HasUnseenMasteries);
                }
                else if (frame.GetComponentInChildren<RankBaseGUIView>())
                {
                    this._rankingTab = frameInfo;
                    // Removing before adding keeps a single subscription even though this runs on
                    // every show.
                    RankingController.OnRefresh -= RankingController_OnRefresh;
                    RankingController.OnRefresh += RankingController_OnRefresh;
                    // Shows the badge only while another page is selected and the stored seen rank
                    // differs from the current place (-1 when inactive); for example, seen 12 and
                    // place 9 show the badge.
                    SetTabCallback(frameInfo, () =>
                    {
                        return this._selectedTabIndex != this._frameInfos.FirstIndexOf(this._rankingTab) &&
                                    Singleton<ProfileLocalData>.instance.rankSeen != (Singleton<RankingController>.instance.rankBase.isActive ? Singleton<RankingController>.instance.rankBase.place : -1);
                    });
                }
            }

            yield return 0;

            // Shows every unshown GUIView inside frames that are not shown themselves, so each
            // page's content is populated even while it is off screen.
            _spawnedFrames.ForEach((frame) =>
            {
                if (frame.showed == false)
                {
                    frame.GetComponentsInChildren<GUIView>().Where(view => view.showed == false).ForEach(view => view.Show());
                }
            });
            
            // From here OnScrollDragEnded can set loaded, and the loop below waits for that.
            this._creatingTabs = false;
            
            _scrollRect.Recalculate();
            OnDataChanged();

            while (!loaded)
            {
                yield return 0;
            }

            onFinish.SafeInvoke();
        }

        /// <summary>
        /// Refreshes the badge on ranking updates only while the ranking page is not on screen.
        /// </summary>
        private void RankingController_OnRefresh()
        {
            if (this._selectedTabIndex != this._frameInfos.FirstIndexOf(this._rankingTab))
            {
                OnDataChanged();
            }
        }

        private void OnDestroy()
        {
            RankingController.OnRefresh -= RankingController_OnRefresh;
        }

        /// <summary>
        /// Adds the check to every child tab view whose tab points at this frame info; with +=, a
        /// multicast Func&lt;bool&gt; returns the result of the last handler added.
        /// </summary>
        private void SetTabCallback(GUIFrameInfo frameInfo, Func<bool> hasNewStuff)
        {
            foreach (var t in tabs)
            {
                if (t.frame == frameInfo)
                {
                    foreach (var view in GetComponentsInChildren<MainMenuTabGUIView>())
                    {
                        if (view.tab == t)
                        {
                            view.checkNewStuff += hasNewStuff;
                        }
                    }
                }
            }
        }

        public void OnSelect(MainMenuTab tab)
        {
            // Array.IndexOf gives -1 for a tab that is not in the list.
            OnSelectIndex(Array.IndexOf(tabs, tab));
        }

        public void OnSelectIndex(int newSelectedTabIndex)
        {
            // Leaving or entering the ranking page stores the current place as seen (-1 if the
            // rank is inactive), which clears its badge.
            if (this._selectedTabIndex == this._frameInfos.FirstIndexOf(this._rankingTab) || newSelectedTabIndex == this._frameInfos.FirstIndexOf(this._rankingTab))
            {
                Singleton<ProfileLocalData>.instance.rankSeen = Singleton<RankingController>.instance.rankBase.isActive ? Singleton<RankingController>.instance.rankBase.place : -1;
            }
            this._selectedTabIndex = newSelectedTabIndex;
            OnDataChanged();
        }

        protected override void OnHide()
        {
            // Saved statically so the next OnShow, even on another instance, reopens the same
            // page.
            _cachedIndex = _selectedTabIndex;
            base.OnHide();
        }

        public void OnScrollDragEnded()
        {
            // Drag ends caused by the page rebuild are ignored.
            if (_creatingTabs == true)
            {
                return;
            }
            // Any drag end after the build marks the view loaded, which lets C_CreateTabs finish.
            loaded = true;
            // Successive calls alternate: one only clears _fromMe, and the next sets it again and
            // refreshes the view.
            if (_fromMe)
            {
                _fromMe = false;
                return;
            }
            if (this._fromMe == false)
            {
                this._fromMe = true;
                OnDataChanged();
            }
            else
            {
                this._fromMe = false;
            }
        }
    }
}
