/*
 * Button handler that forwards an action crate purchase to App.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels {
    public class GUIButtonBuyActionCrate : MonoBehaviour {

        public void Buy() {
            App.instance.BuyActionCrate();
        }
    }
}
