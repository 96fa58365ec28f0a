/*
 * Button handler that starts a mass battle, passing 3 to App.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonMassBattle : MonoBehaviour {
        public void Show() {
            App.instance.StartMassBattle(3);
        }

    }
}
