/*
 * Builds a note from the bound text, this object's position plus the serialized offset and the
 * flip flag, then hands it to GUIGame to show.
 */
using UnityEngine;

namespace Vellatix.Duels {
    public class GUIButtonNote : MonoBehaviour {
        [SerializeField] Vector2 _offset;
        [SerializeField] bool _upsideDown;
        [SerializeField] [MessageDelegateSettings(typeof(string))] PropertyDelegate _textProperty;

        public void ShowNote() {
            var gui = GUIGame.instance;
            var note = new NoteGUIView.Note {
                text = _textProperty.Get<string>(),
                position = transform.position.ToVector2() + _offset,
                upsideDown = _upsideDown
            };
            gui.ShowNote(note);
        }
    }
}
