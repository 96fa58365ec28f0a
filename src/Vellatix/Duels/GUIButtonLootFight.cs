/*
 * Shows the opponent at once when the inventory can take items. Otherwise it shows a single
 * warning, passing ShowOpponent and a callback that clears the flag so a later click can warn
 * again.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonLootFight : MonoBehaviour {

        bool _loadOpponent;

        public void StartLootFight() {
            if (App.instance.profile.inventory.canAddItems) {
                App.instance.ShowOpponent();
            } else if (!_loadOpponent) {
                _loadOpponent = true;
                GUIGame.instance.ShowWarning("You cant get items for this battle", App.instance.ShowOpponent, () => {
                        _loadOpponent = false;
                });
            }
        }
    }
}
