/*
 * A singleton menu component that shows either the character or the crate. The character is
 * visible when no profile exists, or when the profile has neither an unclaimed reward nor an
 * unclaimed crate. Otherwise the crate is shown and its CrateView is asked to build it. Check runs
 * on Start and on every Profile.OnRewardClaim raised while the component is enabled.
 */
using Vellatix.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class MenuPlacement : Singleton<MenuPlacement>
    {
        [SerializeField]
        public GameObject character;
        [SerializeField]
        public GameObject crate;

        private CrateView _crateView;

        protected override MenuPlacement GetThis()
        {
            return this;
        }

        // Use this for initialization
        void Start()
        {
            Check(null);
        }

        private void OnEnable()
        {
            // The handler is added on enable and removed on disable, so a disabled menu does not
            // react to the static event.
            Profile.OnRewardClaim += Check;
        }

        private void OnDisable()
        {
            Profile.OnRewardClaim -= Check;
        }

        /// <summary>
        /// crateReward is not read. It lets Check serve as the OnRewardClaim handler.
        /// </summary>
        public void Check(CrateReward crateReward = null)
        {
            character.SetActive(Singleton<App>.instance.profile != null ? (Singleton<App>.instance.profile.unclaimedReward == null && Singleton<App>.instance.profile.unclaimedCrate == null) : true);
            if (!character.activeSelf)
            {
                crate.SetActive(true);
                // The CrateView is looked up once and cached. If the crate has none, the crate is
                // only activated.
                if (_crateView == null)
                {
                    _crateView = crate.GetComponent<CrateView>();
                }

                if (_crateView != null)
                {
                    _crateView.CreateAndShowCrate();
                }
            }
            else 
                crate.SetActive(false);
        }
    }
}
