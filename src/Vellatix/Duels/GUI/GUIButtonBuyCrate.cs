/*
 * Button component exposing a BuyCrate handler whose body performs no action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels {
    public class GUIButtonBuyCrate : MonoBehaviour {

        public void BuyCrate() {
        }
    }
}
