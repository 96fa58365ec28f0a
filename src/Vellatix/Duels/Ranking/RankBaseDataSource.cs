/*
 * Binds the RankingController's RankBase to the UI and raises OnDataChanged whenever the
 * controller refreshes.
 */
using Vellatix.Binding;
using Vellatix.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Vellatix.Duels
{
    public class RankBaseDataSource : DataSource {
        public RankBase rankBase {
            get {
                return Singleton<RankingController>.instance.rankBase;
            }
        }


        public bool isLoading {
            get {
                return rankBase == null;
            }
        }

        /// <summary>
        /// Waits frame by frame until the controller has its first RankBase, notifies, then
        /// notifies once more twelve seconds later.
        /// </summary>
        IEnumerator Start() {
            while (isLoading) {
                yield return null;
            }
            OnDataChanged();
            yield return new WaitForSeconds(12f);
            OnDataChanged();
        }

        protected override void OnEnable() {
            base.OnEnable();
            // Subscribing here and unsubscribing in OnDisable keeps disabled sources from being
            // notified.
            RankingController.OnRefresh += OnDataChanged;
        }

        protected override void OnDisable() {
            base.OnDisable();
            RankingController.OnRefresh -= OnDataChanged;
        }
    }
}
