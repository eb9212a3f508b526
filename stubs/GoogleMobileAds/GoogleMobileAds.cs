// Stands in for the Google Mobile Ads plugin (GoogleMobileAds.Api): no ad ever loads; each call is
// logged and the game goes on.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public static class MobileAds
    {
        public static void Initialize(string appId) { Debug.Log("MobileAds: initialise " + appId); }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string m_adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// No request is made and OnAdLoaded is never raised; the real plugin fetches an ad and
        /// raises OnAdLoaded when one arrives.
        /// </summary>
        public void LoadAd(AdRequest request) { Debug.Log("BannerView: no ad to load for " + m_adUnitId); }
        public void Show() { Debug.Log("BannerView: show"); }
        public void Hide() { Debug.Log("BannerView: hide"); }
    }

    public class InterstitialAd
    {
        readonly string m_adUnitId;

        public InterstitialAd(string adUnitId) { m_adUnitId = adUnitId; }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request) { Debug.Log("InterstitialAd: no ad to load for " + m_adUnitId); }
        /// <summary>
        /// Always false, so Show is never reached through a loaded ad, unlike the real plugin once
        /// an ad has loaded.
        /// </summary>
        public bool IsLoaded() { return false; }
        public void Show() { Debug.Log("InterstitialAd: nothing to show"); }
    }

    public class RewardBasedVideoAd
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) { Debug.Log("RewardBasedVideoAd: no ad to load for " + adUnitId); }
        public bool IsLoaded() { return false; }
        public void Show() { Debug.Log("RewardBasedVideoAd: nothing to show"); }
    }
}
