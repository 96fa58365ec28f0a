/*
 * Button handler that calls App.instance.Clan when invoked.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonClan : MonoBehaviour {
        public void Show() {
            App.instance.Clan();
        }
    }
}
