// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): requested ads load at once; shown ads open, reward and close
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { Debug.Log("MobileAds: initialised " + appId); }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs { }

	public class InterstitialAd
	{
		readonly string _adUnitId;
		bool _loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

		/// <summary>
		/// Loads at once and never fails, raising OnAdLoaded inside this call, where the real SDK
		/// loads over the network.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			_loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return _loaded; }

		public void Show()
		{
			if (!_loaded) return;
			_loaded = false;
			Debug.Log("MobileAds: interstitial " + _adUnitId + " shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		string _adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			_adUnitId = adUnitId;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return _adUnitId != null; }

		/// <summary>
		/// Rewards and closes at once, with no video played, unlike the real SDK.
		/// </summary>
		public void Show()
		{
			if (_adUnitId == null) return;
			Debug.Log("MobileAds: rewarded video " + _adUnitId + " shown");
			_adUnitId = null;
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
