/*
 * Button handler that starts a dungeon through App with forced loading.
 */
using Vellatix;
using UnityEngine;

namespace Vellatix.Duels {

    public class GUIButtonDungeonBattle : MonoBehaviour {

        public void Show() {
            App.instance.StartDungeon(forceLoad: true);
        }
    }
}
