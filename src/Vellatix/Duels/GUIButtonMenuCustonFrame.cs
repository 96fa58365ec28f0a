/*
 * Scene-load button that loads the menu through SceneLoader, passing the serialized frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vellatix.Duels {
    public class GUIButtonMenuCustonFrame : GUIButtonSceneLoad {
        [SerializeField] GUIFrameInfo _frame;

        public override void LoadScene() {
            SceneLoader.instance.LoadMenu(_frame);
        }
    }
}
