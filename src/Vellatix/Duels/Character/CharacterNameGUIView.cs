/*
 * Shows the profile character's name and level and lets the player rename the character through an
 * input field. StartEdit opens the editor filled with the current name. SaveEdit closes it and
 * asks App for a rename only when the entered text is non-empty and differs from the current name.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels {
    public class CharacterNameGUIView : GUIView {
        [SerializeField]
        private GameObject _editGameObject;
        [SerializeField]
        private InputField _editInputField;

        private string _name = String.Empty;

        public string name {
            get {
                return App.instance.profile.character.name;
            }
        }

        public int level {
            get {
                return App.instance.profile.GetInt32("level");
            }
        }

        protected override void OnShow() {}

        public void StartEdit() {
            _editGameObject.SetActive(true);
            _editInputField.text = App.instance.profile.character.name;
        }

        public void CompleteEdit(String name) {
            _name = name;
        }

        public void SaveEdit() {
            _editGameObject.SetActive(false);
            // The input field's text replaces anything CompleteEdit stored, so the field's
            // contents are what get saved.
            _name = _editInputField.text;
            if(App.instance.profile.character.name == _name || String.IsNullOrEmpty(_name)) {
                return;
            }
            App.instance.RenameCharacter(_name);
        }
    }
}
