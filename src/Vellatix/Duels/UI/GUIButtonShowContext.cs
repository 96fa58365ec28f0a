/*
 * Button handler that asks GUIContexts to show the given context info.
 */
using UnityEngine;

namespace Vellatix.Duels {

  public class GUIButtonShowContext : MonoBehaviour
  {
    public void ShowContext(GUIContextInfo contextInfo) {
      GUIContexts.instance.Show(contextInfo);
    }
  }
}
