/*
 * Data source for a RankingGroupBase binding. Start waits frame by frame until the group property
 * returns a value before the first notification, and each RankingController refresh raises
 * OnDataChanged while the source is enabled.
 */
namespace Vellatix.Duels {
	using System.Collections;
	using System.Collections.Generic;
	using Vellatix.Binding;
	using Vellatix.Json;
	using UnityEngine;

	public class RankingGroupBaseDataSource : DataSource {

		public RankingGroupBase rankingGroupBase {
			get {
				return null;
			}
		}
		public bool isLoading {
			get {
				return rankingGroupBase == null;
			}
		}

		IEnumerator Start() {
			while (isLoading) {
				yield return null;
			}
			OnDataChanged();
		}

		private void OnEnable() {
			RankingController.OnRefresh += OnDataChanged;
		}

		private void OnDisable() {
			RankingController.OnRefresh -= OnDataChanged;
		}
	}
} // namespace Vellatix.Duels
