/*
 * Walks the player through the rewards of a crate, or of a plain reward list, one popup at a time.
 * On show it stores and hides the open popups. A coroutine then waits for rewards, adds any
 * character parts to local data and the inventory, and queues all rewards. Each reward popup calls
 * ShowNext when closed, so the queue drains in order. When the queue is empty, DropForStats
 * decides where to go next, and hiding the view reshows the stored popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Vellatix.Duels
{
    public class RewardsGUIView : GUIItemView
    {
        /// <summary>
        /// Set in Start to the most recently started instance; nothing here clears it.
        /// </summary>
        public static RewardsGUIView instance;

        private Queue<Reward> _rewardsQueue;

        /// <summary>
        /// Popups that were open when this view showed, in sibling order, limited to those marked
        /// as storable.
        /// </summary>
        private GUIPopupInfo[] _prevOpenedPopups;

        private Action _onClose;

        public RewardsGUIView()
        {
        }

        private void Start()
        {
            instance = this;
        }
        
        public Crate crate { get { return item as Crate; } }

        public override void OnParams(object[] args)
        {
            base.OnParams(args);
            // Only the second argument is read here, as the close callback.
            _onClose = args.Length > 1 ? args[1] as Action : null;
        }

        /// <summary>
        /// A crate supplies its own rewards; otherwise the item is used when it is a
        /// List&lt;Reward&gt;, and failing that a new empty list is returned on each read.
        /// </summary>
        public List<Reward> rewards { get { return crate == null ? (item is List<Reward> ? item as List<Reward> : new List<Reward>()) : crate.rewards; } }
        public string title { get { return crate.info.title_temp; } }

        /// <summary>
        /// Character-part rewards are marked as new in local profile data and added to the
        /// inventory before any reward is previewed; other reward types are not touched here.
        /// </summary>
        private void CheckRewards()
        {
            rewards
                .SelectNotNull(r => r as CharacterPartReward)
                .ForEach(r =>
                {
                    Singleton<ProfileLocalData>.instance.AddNewItem(r.characterPart);
                    Singleton<App>.instance.profile.inventory.AddPart(r.characterPart);
                });
        }



        protected override void OnShow()
        {
            base.OnShow();
            // Stored before HideAll so OnHide can reshow them in the same stacking order.
            StorePopups();
            GUIPopups.instance.HideAll();

            // Stopping first keeps a repeated show from running two preview sequences at once.
            StopCoroutine("C_StartPreviewParts");
            StartCoroutine("C_StartPreviewParts");
        }

        private void StorePopups()
        {
            _prevOpenedPopups = GUIPopups.instance.GetCurrentPopups()
                .ToArraySorted(p => p.transform.GetSiblingIndex())
                .Select(p => p.info)
                .Where(p => p.canBeStored)
                .ToArray();
        }

        private void RestorePopups()
        {
            _prevOpenedPopups.ForEach(p => GUIPopups.instance.Show(p));
        }

        /// <summary>
        /// Called first by the start coroutine and then as each reward popup's close callback, so
        /// rewards appear one after another.
        /// </summary>
        private void ShowNext()
        {
            if (_rewardsQueue.Count > 0) PreviewReward(_rewardsQueue.Dequeue());
            else DropForStats();
        }

        /// <summary>
        /// Restarting by name drops any earlier preview that is still waiting for popups to close.
        /// </summary>
        public void PreviewReward(Reward reward)
        {
            StopCoroutine("C_PreviewPart");
            StartCoroutine("C_PreviewPart", reward);
        }

        /// <summary>
        /// Waits frame by frame until no popup is open, then opens the reward popup with ShowNext
        /// as its close action.
        /// </summary>
        private IEnumerator C_PreviewPart(Reward reward)
        {
            while (GUIPopups.instance.GetCurrentPopups().Count() > 0) yield return 0;

            Singleton<GUIGame>.instance.RewardPopup(reward, ShowNext);
        }

        /// <summary>
        /// Skips two frames, then continues only once rewards holds at least one entry.
        /// </summary>
        private IEnumerator C_StartPreviewParts()
        {
            yield return 0;
            yield return 0;
            while (rewards.Count == 0) yield return 0;

            CheckRewards();

            // ShowNext dequeues from this queue.
            _rewardsQueue = rewards.ToQueue();
            ShowNext();
        }

        /// <summary>
        /// Reached once the queue is empty.
        /// </summary>
        public void DropForStats()
        {
            // Refreshes the character view only when it exists and its object is active.
            if (Singleton<ProfileCharacterView>.instance != null && Singleton<ProfileCharacterView>.instance.gameObject.activeSelf)
            {
                Singleton<ProfileCharacterView>.instance.UpdateCharacterView(Singleton<App>.instance.profile.character);
            }

            if (crate != null)
            {
                // Clears only one pending claim: the crate if one is set, otherwise the reward.
                if (Singleton<App>.instance.profile.unclaimedCrate != null) Singleton<App>.instance.profile.unclaimedCrate = null;
                else if (Singleton<App>.instance.profile.unclaimedReward != null) Singleton<App>.instance.profile.unclaimedReward = null;

                Singleton<App>.instance.profile.character.FireOnChanged();

                Singleton<GUIGame>.instance.MainMenus();
            }
            else if (_onClose != null)
            {
                // The field is cleared before the call, so when OnHide later invokes _onClose it
                // finds null and the callback is not run a second time from here.
                var onClose = _onClose;
                _onClose = null;
                CommonUtils.SafeInvoke(onClose);
            }
            else
            {
                // With neither a crate nor a callback, the menu scene is loaded.
                Singleton<SceneLoader>.instance.LoadMenu();
            }
        }

        public void ApplyPart(CharacterPart part)
        {
            // The pending crate is cleared on both paths below.
            Singleton<App>.instance.profile.unclaimedCrate = null;

            // In the tutorial the part is fitted locally and recorded as the tutorial's choice;
            // otherwise the App's ApplyCrate handles it by part id.
            if (Singleton<App>.instance.isTutorial)
            {
                Singleton<App>.instance.profile.character.ReplacePart(part);
                Singleton<App>.instance.profile.character.FireOnChanged();

                Singleton<App>.instance.tutorial.chosenPart = part;

                GUIPopups.instance.HideAll();
                Singleton<GUIGame>.instance.MainMenus();
            }
            else
            {
                Singleton<App>.instance.ApplyCrate(part.id);
            }
        }

        protected override void OnHide()
        {
            // Reshows the popups stored in OnShow.
            RestorePopups();

            base.OnHide();
            CommonUtils.SafeInvoke(_onClose);
        }
    }
}
