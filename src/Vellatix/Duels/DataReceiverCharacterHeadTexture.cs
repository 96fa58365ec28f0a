/*
 * Shows a picture for a bound Character in the sibling RawImage; the image starts hidden after
 * Init and stays hidden while the character is null. A character with no facebookId, or any
 * character when no FacebookManager instance exists, is rendered through CharacterRenderer.
 * Otherwise the picture comes from FacebookManager.GetPicture, with CharacterRenderer as the
 * fallback when the result reports an error. Work happens only when the bound character changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Vellatix.Binding;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    [RequireComponent(typeof(RawImage))]
    public class DataReceiverCharacterHeadTexture : DataReceiver
    {
        [SerializeField]
        [PropertyDelegateSettings(typeof(IDataSource), typeof(Character))]
        private PropertyDelegate _itemsProperty;

        /// <summary>
        /// The last character handled. It is compared with != against the new value to decide
        /// whether the picture must be redone.
        /// </summary>
        private Character _character;
        private RawImage _image;

        #region implemented abstract members of DataReceiver

        protected override bool Init()
        {
            _image = GetComponent<RawImage>();
            _image.enabled = false;
            return _image && _itemsProperty.Initialize<Character>();
        }

        protected override void OnUpdateReceiver()
        {
            Character character = PropertyDelegateUtils.Get<Character>(_itemsProperty);
            if (character != _character)
            {
                _character = character;
                if (_character == null)
                    _image.enabled = false;
                else if (_character.facebookId.IsNullOrEmpty() || FacebookManager.instance == null)
                {
                    Singleton<CharacterRenderer>.instance.RenderCharacter(PropertyDelegateUtils.Get<Character>(_itemsProperty), _image);
                    _image.enabled = true;
                }
                else
                {
                    FacebookManager.instance.GetPicture(_character.facebookId, result =>
                    {
                        // Drops the result if the image is gone or another character was bound
                        // while the request was pending, so a late reply cannot overwrite a newer
                        // picture.
                        if (!_image || character != _character)
                            return;

                        if (result.isError)
                        {
                            Singleton<CharacterRenderer>.instance.RenderCharacter(PropertyDelegateUtils.Get<Character>(_itemsProperty), _image);
                            _image.enabled = true;
                        }
                        else
                        {
                            _image.texture = result.result;
                            _image.enabled = _image.texture != null;
                        }
                    });
                }
            }
        }

        protected override IEnumerable<object> GetDataSources()
        {
            yield return _itemsProperty.GetTarget();
        }
        #endregion

        /// <summary>
        /// Forgets the handled character and reruns the update, which forces a redo. When the bound
        /// character is null, both sides are null and nothing changes.
        /// </summary>
        public void ResetRendered()
        {
            _character = null;
            OnUpdateReceiver();
        }
    }
}
