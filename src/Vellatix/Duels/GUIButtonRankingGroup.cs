/*
 * Button handler that calls App.instance.RankingGroup when invoked.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonRankingGroup : MonoBehaviour {
        public void Show() {
            App.instance.RankingGroup();
        }
    }
}
