/*
 * Base class for buttons that trigger a load; subclasses implement LoadScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Vellatix.Duels {
    public abstract class GUIButtonSceneLoad : MonoBehaviour {

        public abstract void LoadScene();
    }
}
