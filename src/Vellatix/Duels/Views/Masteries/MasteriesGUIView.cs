/*
 * Screen for spending mastery points. A static instance set in Awake lets item views reach it. The
 * free-point pool is the value of a serialized ClientCurrencyInfo: Increment lowers it when a
 * mastery gains a point and Decrement raises it when one is taken back. Hiding the screen asks App
 * to verify mastery changes. A stored seen-count marks free points the player has not viewed yet.
 */
using Vellatix.Json;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MasteriesGUIView : GUIView
    {
        #region static, singleton

        private static MasteriesGUIView _instance;
        public static MasteriesGUIView instance { get { return _instance; } }

        #endregion

        [SerializeField] private ClientCurrencyInfo masteryPointCurrency;
        public Mastery selectedMastery { get; private set; }

        private void Awake()
        {
            // The latest Awake wins. MasteryGUIItemView reads instance directly, so this view must
            // have awoken before those items are used.
            _instance = this;
            // The first mastery is selected by default, or null when the profile has none.
            selectedMastery = Singleton<App>.instance.profile.masteries.FirstOrDefault();
        }

        /// <summary>
        /// Named for the mastery side: a mastery gained a point, so the pool drops by one.
        /// </summary>
        public void Increment()
        {
            masteryPointCurrency.value--;
            OnBehaviourUpdated();
        }

        public void Decrement()
        {
            masteryPointCurrency.value++;
            OnBehaviourUpdated();
        }

        protected override void OnHide()
        {
            Singleton<App>.instance.VerifyMasteriesChange();
        }

        #region view

        public int freeMasteryPointAmount { get { return masteryPointCurrency.value; } }

        public void OnSelectMastery(Mastery mastery)
        {
            if (mastery == null)
                return;

            selectedMastery = mastery;
            OnDataChanged();
        }

        /// <summary>
        /// This triggers the same VerifyMasteriesChange call as hiding.
        /// </summary>
        public void OnSelectFrame()
        {
            OnHide();
        }

        public void OnSelected()
        {
            // Recording the current pool size clears the unseen marker until the pool grows past
            // it.
            Singleton<ProfileLocalData>.instance.masteriesSeenCount = freeMasteryPointAmount;
            OnDataChanged();
        }

        /// <summary>
        /// For example, seen 2 and free 3 gives true, and after OnSelected stores 3 it gives false.
        /// If the pool shrinks below the stored count, the result stays false.
        /// </summary>
        public bool HasUnseenMasteries()
        {
            var seen = Singleton<ProfileLocalData>.instance.masteriesSeenCount;
            return seen < freeMasteryPointAmount;
        }

        #endregion
    }
}
