/*
 * Keeps the player's clan current after each login. It fetches the clan through App, then
 * refetches on a timer, stores each result and raises the static OnRefresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ClanController : Singleton<ClanController>
    {
        public static event Action OnRefresh;

        public Clan clan
        {
            get { return _clan; }
        }

        private void OnEnable()
        {
            App.OnLoginSuccess += OnLogin;
        }

        private void OnDisable()
        {
            App.OnLoginSuccess -= OnLogin;
        }

        protected override ClanController GetThis()
        {
            return this;
        }

        private void OnLogin()
        {
            // Stops any loop from an earlier login before starting a new one, so only one refresh
            // timer runs.
            StopAllCoroutines();
            Refresh();
            StartCoroutine("C_Refresh");
        }

        private void Refresh()
        {
            Singleton<App>.instance.GetClan(SetClan);
        }

        private void SetClan(Clan clan)
        {
            _isRefreshing = false;
            _clan = clan;
            _lastRefresh = Time.time;
            CommonUtils.SafeInvoke(OnRefresh);
        }


        private IEnumerator C_Refresh()
        {
            while (true)
            {
                if (!_isRefreshing)
                    Refresh();

                // The loop's first pass runs before this wait; after that it refetches every
                // _refreshRate seconds, which is 999 unless set in the inspector.
                yield return new WaitForSeconds(_refreshRate);
            }
        }

        [SerializeField]
        private float _refreshRate = 999f;

        private Clan _clan;

        private bool _isRefreshing;

        private float _lastRefresh;
    }
}
