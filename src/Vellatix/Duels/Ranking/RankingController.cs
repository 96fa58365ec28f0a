/*
 * Singleton that keeps the latest RankBase fetched from the server and raises OnRefresh whenever a
 * new one arrives. Refreshes come from login, realtime group updates, finished battles, opening
 * the ranking screen, and a polling coroutine started at login. Each fetch completes
 * asynchronously through SetRankBase, so rankBase stays null until the first response.
 */
namespace Vellatix.Duels
{

    using Vellatix.Json;
    using System;
    using System.Collections;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class RankingController : Singleton<RankingController> {
        // Member    -------------------------------------------------------

        public static event Action OnRefresh;

        private RankBase _rankBase;
        private bool _isRefreshing;
        private float _lastRefresh;
        [SerializeField] private float _refreshRate = 999;

        public RankBase rankBase
        {
            get
            {
                return _rankBase;
            }
        }

        private void OnEnable()
        {
            App.OnLoginSuccess += OnLogin;
            Realtime.OnGroupUpdated += Refresh;
            BattleController.OnBattleFinished += BattleController_OnBattleFinished;
            App.OnRankingOpens += App_OnRankingOpens;
        }

        private void OnDisable()
        {
            App.OnLoginSuccess -= OnLogin;
            Realtime.OnGroupUpdated -= Refresh;
            BattleController.OnBattleFinished -= BattleController_OnBattleFinished;
            App.OnRankingOpens -= App_OnRankingOpens;
        }

        private void OnLogin() {
            // Stopping old coroutines first keeps repeated logins from running several polling
            // loops. The coroutine is started by name, so renaming C_Refresh would stop it from
            // starting.
            StopAllCoroutines();
            Refresh();
            StartCoroutine("C_Refresh");
        }

        public void Refresh()
        {
            Singleton<App>.instance.GetRankBase(SetRankBase);
        }

        private void SetRankBase(RankBase rankBase) {
            _isRefreshing = false;
            // Subscribes to realtime changes only when the group id is new and non-empty, so
            // refreshing the same group again does not subscribe twice.
            if (_rankBase == null || _rankBase.gid != rankBase.gid) {
                if (!string.IsNullOrEmpty(rankBase.gid)) {
                    Singleton<Realtime>.instance.SubscribeForGroupChanges(rankBase.gid);
                }
            }
            _rankBase = rankBase;
            _lastRefresh = Time.time;
            CommonUtils.SafeInvoke(OnRefresh);
        }

        private IEnumerator C_Refresh() {
            // Skips a round while _isRefreshing is set.
            while (true) {
                if (!_isRefreshing) {
                    Refresh();
                }
                // Waits _refreshRate seconds between rounds, which is 999 unless changed in the
                // inspector.
                yield return new WaitForSeconds(_refreshRate);
            }
        }

        protected override RankingController GetThis() {
            return this;
        }

        private void BattleController_OnBattleFinished(BaseBattle battle){
            Refresh();
        }

        private void App_OnRankingOpens(){
            Refresh();
        }
    }
}
