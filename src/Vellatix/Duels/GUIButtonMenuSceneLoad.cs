/*
 * Scene-load button that loads the menu through SceneLoader with no specific frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vellatix.Duels {
    public class GUIButtonMenuSceneLoad : GUIButtonSceneLoad {

        public override void LoadScene() {
            SceneLoader.instance.LoadMenu();
        }
    }
}
