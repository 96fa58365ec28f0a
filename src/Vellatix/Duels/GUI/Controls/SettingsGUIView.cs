/*
 * Settings popup. It exposes audio switches, the character name and the login state to bindings,
 * and offers actions for toggling audio, renaming, logging in and opening a support email. Each
 * refresh invokes the configured login messages and raises data changed. A refresh runs on show
 * and, while the view is enabled, after every login event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class SettingsGUIView : GUIView
    {
        [SerializeField] private InputField _nameInput;
        [SerializeField] private Button _facebookLoginButton;
        [SerializeField] private Text _newNameText;

        /// <summary>
        /// Invoked on every refresh, whether or not a login has just happened.
        /// </summary>
        [SerializeField, MessageDelegateSettings()] private MessageDelegate[] _onFBLogin;

        public bool musicOn {
            get { return MusicController.allowed; }
        }
        public bool soundOn {
            get { return Sfx.allowed; }
        }
        /// <summary>
        /// Renaming is always offered.
        /// </summary>
        public bool canNameBeChanged {
            get { return true; }
        }
        public bool canLogin {
            get { return !FacebookManager.instance.isLoggedIn; }
        }
        public string characterName
        {
            get { return Singleton<App>.instance.profile.character.name; }
        }

        public Character character { get { return Singleton<App>.instance.profile.character; } }

        public string profileId { get { return Singleton<App>.instance.profileIdentifier; } }

        protected override void OnShow()
        {
            base.OnShow();
            UpdateControls();
        }

        /// <summary>
        /// Shared by OnShow and the AfterLogin event, so bindings reflect the current login state.
        /// </summary>
        void UpdateControls()
        {
            MessageDelegateUtils.TryInvoke(_onFBLogin);
            this.OnDataChanged();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed only while enabled and removed in OnDisable, so a disabled view gets no
            // login callbacks.
            FacebookManager.AfterLogin += UpdateControls;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            FacebookManager.AfterLogin -= UpdateControls;
        }

        public void Close()
        {
            HidePopup();
        }

        /// <summary>
        /// Closes through GUIPopups when hosted as a popup, otherwise closes the frame; with
        /// neither component nothing happens.
        /// </summary>
        void HidePopup()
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

        public void SwitchMusic()
        {
            // Flips the flag, calls PlayerPrefs.Save so pending preference writes are written to
            // disk, then refreshes bindings.
            MusicController.allowed = !MusicController.allowed;
            PlayerPrefs.Save();
            OnDataChanged();
        }

        public void SwitchSfx()
        {
            Sfx.allowed = !Sfx.allowed;
            PlayerPrefs.Save();
            OnDataChanged();
        }

        public void SetNewName()
        {
            // The name comes from the _newNameText component, not from _nameInput.
            Singleton<App>.instance.RenameCharacter(_newNameText.text);
        }

        public void FacebookLogin()
        {
            // The button is disabled before the login starts, so further taps have no effect while
            // it runs.
            _facebookLoginButton.interactable = false;
            FacebookManager.instance.Login();
        }

        public void ContactUs()
        {
            // The subject is URL-escaped only for the address that is opened; the logged copy is
            // left unescaped.
            Debug.LogWarning(EmailUtils.FormatEmailUrl("support@studio.example", "Question from : " + profileId));
            Application.OpenURL(EmailUtils.FormatEmailUrl("support@studio.example", EmailUtils.EscapeUrl("Question from : " + profileId)));
        }

    }
}
