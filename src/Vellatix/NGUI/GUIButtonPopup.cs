/*
 * Popup button that force-shows the target popup with arguments read from its property delegates,
 * unless GUIPopups is blocked.
 */
using System.Linq;
using Vellatix;
using UnityEngine;

namespace Vellatix.NGUI
{
    public class GUIButtonPopup : MonoBehaviour
    {
        public GUIPopupInfo target;
        public PropertyDelegate[] propeties;

        void Awake ()
        {
            propeties = propeties ?? new PropertyDelegate[0];
            propeties.ForEach(p => p.Initialize<object>());
        }

        void OnClick ()
        {
            Show();
        }

        public void Show ()
        {
            var popups = GUIPopups.instance;
            if(popups.blocked) return;
            var state = popups.GetState(target);
            // Shows only when the popup is absent or hiding; any other state leaves it alone.
            if (state == GUIModuleState.None || state == GUIModuleState.Hiding) {
                popups.Show(target, ShowOptions.Force, propeties.Select(p => p.Get<object>()).ToArray());
            }
        }
    }
}
