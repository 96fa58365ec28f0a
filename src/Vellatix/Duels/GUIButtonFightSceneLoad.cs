/*
 * Scene-load button that starts a random battle through App with the loading overlay enabled.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonFightSceneLoad : GUIButtonSceneLoad {
        public override void LoadScene() {
            App.instance.StartRandomBattle(false, null, withLoadingOverlay: true);
        }
    }
}
