/*
 * Back button that closes its enclosing popup when that popup is the top sibling under GUIPopups,
 * and otherwise closes its enclosing frame. Every enabled back button sits in one static list
 * sorted by priority, then by enable time. The hot key clicks only the last button in that list,
 * so a single press acts once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels {
    [RequireComponent(typeof(Button))]
    public class GUIBackButton : MonoBehaviour {
        [SerializeField] KeyCode _hotKey = KeyCode.Escape;
        [SerializeField] int _priority;

        static readonly List<GUIBackButton> _buttons = new List<GUIBackButton>();
        float _timeEnabled;

        void OnEnable () {
            _buttons.Add(this);
            _timeEnabled = Time.realtimeSinceStartup;
            SortButtons();
        }

        void OnDisable () {
            _buttons.Remove(this);
            SortButtons();
        }

        void SortButtons () {
            _buttons.Sort((b1, b2) =>
                b1._priority != b2._priority ? b1._priority - b2._priority :
                b1._timeEnabled > b2._timeEnabled ? 1 : -1);
        }

        public void Click() {
            var popup = GetComponentInParent<GUIPopup>();
            var frame = GetComponentInParent<GUIFrame>();
            if (popup != null) {
                var siblingIndex = popup.transform.GetSiblingIndex();
                // Only the topmost popup closes; a back button in a lower popup falls through to
                // its frame, if any.
                if (siblingIndex == GUIPopups.instance.transform.GetChildren().Select(child => child.GetSiblingIndex()).Max()) {
                    GUIPopups.instance.Hide(popup.GetComponent<DBResource>().item as GUIPopupInfo);
                    return;
                }
            }

            if (frame != null) {
                frame.Close();
                return;
            }
        }

        void Update () {
            if(Input.GetKeyUp(_hotKey)) {
                if(_buttons.Count <= 0 || _buttons.Last() != this)
                    return; //skip this because not last for click
                GetComponent<Button>().onClick.Invoke();
            }
        }

    }
}
