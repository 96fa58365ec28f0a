/*
 * Keeps a 3D preview of the profile's character under a serialized root transform. Start waits
 * frame by frame until the App profile and its character exist, subscribes to the character's
 * OnChanged and builds the view; later changes go through Reset, which updates the view without
 * waiting. CreateCharacterView, also reached through Restore, does the same work as a coroutine
 * and raises characterViewCreated only when it finishes. The _subscribed flag stops OnEnable and
 * Start from adding the handler twice.
 */
using System.Collections;
using UnityEngine;

namespace Vellatix.Duels
{
    public class ProfileCharacterView: Singleton<ProfileCharacterView>
    {     
        [SerializeField]
        private Transform _characterRoot;
        private Vector3 _defaultAngles;

        private CharacterView _characterView;

        private bool _subscribed;

        /// <summary>
        /// Cleared while CreateCharacterView runs; UpdateCharacterView never changes it.
        /// </summary>
        public bool characterViewCreated { get; private set; }

        /// <summary>
        /// Reads through _characterView, so it only has a value once a view has been created.
        /// </summary>
        public Character character { get { return _characterView.character; } }

        private IEnumerator Start()
        {
            _defaultAngles = transform.localRotation.eulerAngles;

            characterViewCreated = false;

            // Yielding null resumes on the next frame, so Start polls once per frame until the
            // profile exists.
            while (Singleton<App>.instance.profile == null)
                yield return null;

            // Waiting for profile data
            while (Singleton<App>.instance.profile.character == null)
                yield return null;

            // Subscribing here covers the case where OnEnable ran before the profile loaded and
            // its Subscribe did nothing.
            Subscribe();

            // Start resumes only after the nested CreateCharacterView coroutine finishes.
            yield return CreateCharacterView(Singleton<App>.instance.profile.character);
        }

        void OnEnable()
        {
            Subscribe();
        }

        void OnDisable()
        {
            Unsubscribe();
        }

        void Subscribe()
        {
            if (!_subscribed && Singleton<App>.instance.profile != null && Singleton<App>.instance.profile.character != null)
            {
                Singleton<App>.instance.profile.character.OnChanged += Character_OnChanged;
                _subscribed = true;
            }
        }

        void Unsubscribe()
        {
            // The handler is removed only if it was added, so a disable that comes before Start
            // subscribes leaves nothing to undo.
            if (_subscribed && Singleton<App>.instance.profile != null && Singleton<App>.instance.profile.character != null)
            {
                Singleton<App>.instance.profile.character.OnChanged -= Character_OnChanged;
                _subscribed = false;
            }
        }

        private void Character_OnChanged()
        {
            Reset();            
        }

        public void UpdateCharacterView(Character character)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);

            // The menu view is created lazily from the default character info and reused for every
            // later character.
            if (_characterView == null)
            {
                _characterView = GameDefaults.instance.defaultCharacterInfo.LoadMenuView().Clone();
                _characterView.transform.SetParent(_characterRoot);
                _characterView.transform.ResetPRS();
            }

            // Returns early when this character is already shown, which skips the reassignment and
            // the layer change.
            if (_characterView.character == character)
                return;

            _characterView.character = character;
            GameLayers.SetLayer(_characterView.gameObject, GameLayers.SceneCharacter);
        }

        public void Reset()
        {
            UpdateCharacterView(Singleton<App>.instance.profile.character);
        }

        public IEnumerator CreateCharacterView(Character character)
        {
            // Clear rotation
            transform.localRotation = Quaternion.Euler(Vector3.zero);

            characterViewCreated = false;

            if (_characterView == null)
            {
                _characterView = GameDefaults.instance.defaultCharacterInfo.LoadMenuView().Clone();
                _characterView.transform.SetParent(_characterRoot);
                _characterView.transform.ResetPRS();
            }

            // When the character is already shown, the flag is raised at once, without the
            // animator wait.
            if (_characterView.character == character)
            {
                characterViewCreated = true;
                yield break;
            }

            _characterView.character = character;

            GameLayers.SetLayer(_characterView.gameObject, GameLayers.SceneCharacter);

            // Waiting for animators
            yield return new WaitForSeconds(0.2f);

            characterViewCreated = true;
        }

        public Coroutine Restore()
        {
            // Returns the Coroutine so a caller can yield on it until the view is ready.
            return StartCoroutine(C_Restore());
        }

        public IEnumerator C_Restore()
        {
            yield return StartCoroutine(CreateCharacterView(Singleton<App>.instance.profile.character));
        }

        protected override ProfileCharacterView GetThis()
        {
            return this;
        }
    }
}
