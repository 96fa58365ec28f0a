/*
 * Screen for the player's pending crate. Each property reads unclaimedCrate and unclaimedReward
 * from the profile at the moment it is accessed. A crate already granted opens at once and leads
 * to the rewards screen. A reward crate must be paid for: it opens through App.OpenCrate, or sends
 * the player to the shop when funds fall short. The view refreshes whenever CrateView raises
 * CrateChanged, and opening stays true from the start of the chest animation until its callback
 * runs.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
    public class CrateRewardGUIView : GUIView
    {
        private CrateReward reward
        {
            get { return Singleton<App>.instance.profile.unclaimedReward; }
        }

        private Crate crate
        {
            get { return Singleton<App>.instance.profile.unclaimedCrate; }
        }

        public CrateInfo crateInfo
        {
            // The reward takes precedence, so if both are set the reward's info is shown.
            get { return reward != null ? reward.info : crate == null ? null : crate.info; }
        }

        public int cratePrice
        {
            get { return reward != null ? reward.price : 0; }
        }

        public string crateName
        {
            get { return crateInfo == null ? null : crateInfo.title_temp; }
        }

        public bool opening
        {
            get;
            private set;
        }

        public bool isReward
        {
            // True whenever no granted crate is pending, including when neither a crate nor a
            // reward exists.
            get { return crate == null; }
        }

        public bool canOpen
        {
            get { return Singleton<App>.instance.profile.inventory.canAddItems; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Singleton<CrateView>.instance.CrateChanged += CrateView_CrateChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Singleton<CrateView>.instance.CrateChanged -= CrateView_CrateChanged;
        }

        private void CrateView_CrateChanged()
        {
            OnDataChanged();
        }

        public override void OnParams(params object[] args)
        {
            base.OnParams(args);
            // Cleared first so that a callback from an earlier showing is not reused.
            _onOpen = null;

            if (args != null && args.Length > 0)
                args.ForEach(a =>
                    {
                        // Keeps the first argument that is an Action: for args ("x", a, b) the
                        // result is a.
                        _onOpen = _onOpen != null ? _onOpen : a as Action;
                    });
        }

        protected override void OnShow()
        {
            base.OnShow();
        }

        public void Drop()
        {
            // Acts only when a reward is pending; with only a granted crate, nothing happens.
            if (reward != null)
            {
                Singleton<App>.instance.CancelCrate();

                // If both are set, only the crate is cleared and the reward stays.
                if (Singleton<App>.instance.profile.unclaimedCrate != null)
                    Singleton<App>.instance.profile.unclaimedCrate = null;
                else if (Singleton<App>.instance.profile.unclaimedReward != null)
                    Singleton<App>.instance.profile.unclaimedReward = null;

                Singleton<GUIGame>.instance.MainMenus();
            }
        }

        private IEnumerator C_WaitAndOpen()
        {
            yield return new WaitForSeconds(1);
            Open();
        }

        public void Open()
        {
            if (crate != null)
            {
                opening = true;
                OnDataChanged();

                Singleton<CrateView>.instance.Open(() =>
                    {
                        opening = false;
                        OnDataChanged();

                        Singleton<GUIGame>.instance.ShowRewardsScreen(crate, _onOpen);
                    });
            }
            else if (reward != null)
            {
                // Example: a price of 50 against a currency value of 40 opens the shop popup,
                // while a price of 40 or less starts the animation.
                if (reward.price <= crateInfo.currency.value)
                {
                    opening = true;
                    OnDataChanged();

                    Singleton<CrateView>.instance.Open(() =>
                        {
                            opening = false;
                            OnDataChanged();

                            Singleton<App>.instance.OpenCrate();
                        });
                }
                else
                {
                    Singleton<GUIGame>.instance.ShowShopPopup();
                }
            }
            else
            {
                Singleton<GUIGame>.instance.MainMenus();
            }
        }

        private Action _onOpen;
    }
}
