/*
 * Wraps Google Mobile Ads interstitial and rewarded-video ads in a singleton. Start initialises
 * the SDK, creates the interstitial, hooks the SDK events to the handlers below and requests the
 * first rewarded video. Two loading flags stop a second request from starting while one is
 * pending, and the loaded and failed handlers clear them. The show methods either store the
 * caller's callback and report later results through it, or report not-loaded or not-available at
 * once and start a new load.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

namespace Vellatix.Duels
{
    public class Ads : Singleton<Ads>
    {
        /// <summary>
        /// Callback from the latest ShowInterstitial call that found an ad loaded. Each such call
        /// replaces it, and it receives Opened and Closed.
        /// </summary>
        private Action<InterstitialResult> onInterstitial;
        /// <summary>
        /// Callback from the latest ShowRewarded call that found a video loaded. It receives Showed
        /// when the SDK grants the reward.
        /// </summary>
        private Action<RewardedResult>     _onRewarded;
        
        private InterstitialAd             interstitial;
        private RewardBasedVideoAd         rewardBasedVideo;
        
        /// <summary>
        /// True while an interstitial request is pending. It stays set until a loaded or failed
        /// event arrives.
        /// </summary>
        private bool         _interstitialLoading;
        private bool         _rewardLoading;

        [SerializeField] private string appIdAndroid           = "YOUR_ADMOB_APP_ID";
        [SerializeField] private string appIdApple             = "YOUR_ADMOB_APP_ID";
        [SerializeField] private string interstitialIdAndroid  = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        [SerializeField] private string interstitialIdApple    = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        [SerializeField] private string rewardedIdAndroid      = "YOUR_REWARDED_AD_UNIT_ID";
        [SerializeField] private string rewardedIdApple        = "YOUR_REWARDED_AD_UNIT_ID";
        
        /// <summary>
        /// Always returns the Android value, and the two properties below do the same.
        /// </summary>
        private string appId
        {
            get { return appIdAndroid; }
        }
        private string interstitialId
        {
            get { return interstitialIdAndroid; }
        }
        private string rewardedId
        {
            get { return rewardedIdAndroid; }
        }
        
        protected override Ads GetThis()
        {
            return this;
        }

        protected override void Awake()
        {
            base.Awake();
            
        }
        
        private void Start()
        {
            // The SDK is initialised before any ad object is created or asked to load.
            MobileAds.Initialize(appId);
                
            interstitial = new InterstitialAd(interstitialId);

            // Called when an ad request has successfully loaded.
            interstitial.OnAdLoaded += HandleOnAdLoaded;
            // Called when an ad request failed to load.
            interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            // Called when an ad is shown.
            interstitial.OnAdOpening += HandleOnAdOpened;
            // Called when the ad is closed.
            interstitial.OnAdClosed += HandleOnAdClosed;
            
            // Get singleton reward based video ad reference.
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when the user should be rewarded.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
                
            // Only the rewarded video is requested here. The interstitial is requested only
            // through LoadInterstitial.
            RequestRewardBasedVideo();
        }
        
        #region interstitial callback handlers
        
        public void HandleOnAdLoaded(object sender, EventArgs args)
        {
            _interstitialLoading = false;
        }
        
        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
            _interstitialLoading = false;
                
            // The flag was just cleared, so the LoadInterstitial passed to WaitTime with 1f can
            // send a fresh request instead of leaving the interstitial unloaded.
            MonoBehaviourUtils.WaitTime(this, 1f, LoadInterstitial);
        }

        public void HandleOnAdOpened(object sender, EventArgs args)
        {
            CommonUtils.SafeInvoke(onInterstitial, InterstitialResult.Opened);
        }

        public void HandleOnAdClosed(object sender, EventArgs args)
        {
            CommonUtils.SafeInvoke(onInterstitial, InterstitialResult.Closed);
        }

        #endregion
       
        #region rewardedvideo callback handlers
        
        public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            _rewardLoading = false;
        }
        
        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print(
                "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
            // No retry is scheduled here. The next rewarded request comes from ShowRewarded or
            // from a closed video.
            _rewardLoading = false;
        }
        
        public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            // Every closed video triggers the request for the next one, so a new ad can be ready
            // for the following ShowRewarded.
            RequestRewardBasedVideo();
        }
        
        public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            // Showed is reported only when the reward event fires. A video closed without a reward
            // sends nothing to the callback.
            CommonUtils.SafeInvoke(_onRewarded, RewardedResult.Showed);
        }

        #endregion

        #region functions
        
        private void RequestRewardBasedVideo()
        {
            // The guard keeps duplicate requests out while one is pending.
            if (_rewardLoading == false)
            {
                _rewardLoading = true;
            
                AdRequest request = new AdRequest.Builder().Build();
                rewardBasedVideo.LoadAd(request, rewardedId);
            }
        }
        
        public void LoadInterstitial()
        {
            // The request is skipped when an ad is already loaded or a request is in flight.
            if (interstitial.IsLoaded() == false && _interstitialLoading == false)
            {
                _interstitialLoading = true;
                
                AdRequest request = new AdRequest.Builder().Build();
                interstitial.LoadAd(request);
            }
        }

        public void ShowInterstitial(Action<InterstitialResult> onInterstitial)
        {
            if (interstitial.IsLoaded())
            {
                // The callback is stored only when an ad is actually shown, and the Opened and
                // Closed handlers later invoke it.
                this.onInterstitial = onInterstitial;
                interstitial.Show();
            }
            else
            {
                // The caller learns NotLoaded immediately, then a load starts so that a later call
                // can succeed.
                CommonUtils.SafeInvoke(onInterstitial, InterstitialResult.NotLoaded);
                LoadInterstitial();
            }
        }
        
        public void ShowRewarded(Action<RewardedResult> onRewarded)
        {
            if (rewardBasedVideo.IsLoaded())
            {
                _onRewarded = onRewarded;
                rewardBasedVideo.Show();
            }
            else
            {
                // Starts a load, which is skipped if one is already pending, and reports
                // NotAvialable in the same call.
                RequestRewardBasedVideo();
                CommonUtils.SafeInvoke(onRewarded, RewardedResult.NotAvialable);
            }
        }

        #endregion

        public enum InterstitialResult
        {
            NotLoaded,
            ShowSucceeded,
            ShowFailed,
            Clicked,
            Opened,
            Closed,
        }

        /// <summary>
        /// NotAvialable is sent when no video is loaded at show time. Showed is sent when the
        /// reward event fires.
        /// </summary>
        public enum RewardedResult
        {
            NotAvialable,
            Showed
        }
    }
}
