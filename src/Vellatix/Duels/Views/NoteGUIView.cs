/*
 * Shows a bound note and closes itself after two seconds or as soon as a touch or left mouse press
 * is seen. It closes through the popup system when a GUIPopup component is attached, otherwise it
 * closes its GUIFrame. The input source is captured in OnEnable, and Update relies on it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Vellatix.Duels
{
    public class NoteGUIView : GUIItemView
    {
        private BaseInput _input;

        public class Note
        {
            public string text;
            public Vector3 position;
            public bool upsideDown;
        }

        public Note note
        { get { return GetItem<Note>(); } }
        /// <summary>
        /// Converting the note's Vector3 to a Vector2 drops its z coordinate.
        /// </summary>
        public Vector2 position
        { get { return note.position; } }
        public string text
        { get { return note.text; } }
        public bool upsideDown
        { get { return note.upsideDown; } }

        public void HidePopup()
        {
            if (GetComponent<GUIPopup>() != null)
            {
                GUIPopups.instance.Hide(GetComponent<GUIPopup>().info);
            }
            else if (GetComponent<GUIFrame>() != null)
            {
                GetComponent<GUIFrame>().Close();
            }
        }

        void OnEnable()
        {
            StartCoroutine(C_Close());
            _input = EventSystem.current.currentInputModule.input;
        }

        IEnumerator C_Close()
        {
            yield return new WaitForSeconds(2f);
            HidePopup();
        }

        void Update()
        {
            if (_input.touchCount > 0 || _input.GetMouseButton(0))
            {
                HidePopup();
            }
        }
    }
}
