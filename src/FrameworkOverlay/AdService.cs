/*
 * Shows Google Mobile Ads banners, interstitials and videos, plus rewarded videos through Unity
 * Ads. OnCompleteInitialisation picks test or configured unit IDs, creates each ad kind that has a
 * non-empty ID and starts loading it. Every request goes through BuildAdRequest, so LegalService's
 * personalisation setting applies to all of them. Interstitials and videos share one persisted
 * skip counter that throttles how often an ad really plays. Each show stores the caller's callback
 * in a field, which the close handler runs through the task scheduler and then clears. A disabled
 * flag hides the banner and makes interstitial and video show calls invoke their callback at once.
 */
using CoreFramework;
using CoreFramework.Json;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

namespace FrameworkOverlay
{
    public sealed class AdService : Service, ISavable
    {
        /// <summary>
        /// Key under which the shared skip counter is saved.
        /// </summary>
        private const string k_keyAdAttempt = "AdAttempt";
        /// <summary>
        /// Placement passed to Unity Ads for rewarded videos; it is separate from the Google unit
        /// IDs below.
        /// </summary>
        private const string k_rewardedVideoID = "rewardedVideo";

        /// <summary>
        /// Fixed IDs used instead of the configured ones when the build is a debug build.
        /// </summary>
        private const string k_testAppId = "ca-app-pub-3940256099942544~3347511713";
        private const string k_testBannerId = "ca-app-pub-3940256099942544/6300978111";
        private const string k_testInterstitialId = "ca-app-pub-3940256099942544/1033173712";
        private const string k_testVideoId = "ca-app-pub-3940256099942544/5224354917";

        /// <summary>
        /// Set just before a rewarded show and cleared after OnRewardedAdWatched invokes it, so
        /// only one rewarded show can be pending at a time.
        /// </summary>
        private Action<bool> m_rewardedVideoCallback;

        private LegalService m_legalService;
        private ConnectionService m_connectionService;
        private TaskSchedulerService m_taskSchedulerService;

        private RewardBasedVideoAd m_videoAd;
        private Action m_videoCallback;
        /// <summary>
        /// Number of eligible show requests skipped before an ad plays; at the default of zero,
        /// every request with a loaded ad shows it.
        /// </summary>
        private int m_adSpacing;
        /// <summary>
        /// Shared by interstitials and videos and persisted through Serialize, so skips count
        /// across both kinds and across sessions.
        /// </summary>
        private int m_currentAttempt;

        private InterstitialAd m_interstitialAd;
        private Action m_interstitialCallback;

        private BannerView m_bannerView;

        /// <summary>
        /// Desired visibility, kept apart from the view so a banner that finishes loading later can
        /// be made to match it.
        /// </summary>
        private bool m_bannerVisible;
        private bool m_disabled;

        /// <summary>
        /// These stay empty until OnCompleteInitialisation sets them; CreateInterstitial and
        /// LoadVideoAd read them.
        /// </summary>
        private string m_videoID = string.Empty;
        private string m_interstitialID = string.Empty;

        public override void OnCompleteInitialisation()
        {
            m_legalService = GlobalDirector.Service<LegalService>();
            m_connectionService = GlobalDirector.Service<ConnectionService>();
            m_taskSchedulerService = GlobalDirector.Service<TaskSchedulerService>();

            // Debug builds always set up all three kinds with test IDs. Release builds skip any
            // kind whose configured ID is empty, which leaves its field null so its show calls
            // fall through to the callback.
            if (GameSettings.Instance().m_debugBuild)
            {
                MobileAds.Initialize(k_testAppId);
                LoadBanner(k_testBannerId);
                m_interstitialID = k_testInterstitialId;
                CreateInterstitial();
                m_videoID = k_testVideoId;
                CreateVideoAd();
            }
            else
            {
                AdsData adsData = GameSettings.Instance().GetAdsData();

                MobileAds.Initialize(adsData.m_appID);

                if (adsData.m_bannerID != string.Empty)
                {
                    LoadBanner(adsData.m_bannerID);
                }

                if (adsData.m_interstitialID != string.Empty)
                {
                    m_interstitialID = adsData.m_interstitialID;
                    CreateInterstitial();
                }

                if (adsData.m_videoID != string.Empty)
                {
                    m_videoID = adsData.m_videoID;
                    CreateVideoAd();
                }
            }

            this.RegisterCaching();
        }

        public object Serialize()
        {
            return new JsonDictionary()
            {
                { k_keyAdAttempt, m_currentAttempt }
            };
        }

        public void Deserialize(object data)
        {
            Dictionary<string, object> info = JsonWrapper.AsDictionary(data, true);

            // A missing key restores 0, so the next eligible request skips.
            m_currentAttempt = info.GetValueOrDefault(k_keyAdAttempt, 0).AsInt();
        }

        public bool AreRewardedAdsReady()
        {
            // Checks Unity Ads rather than the Google ad objects, and ignores m_disabled.
            return UnityEngine.Advertisements.Advertisement.IsReady(k_rewardedVideoID);
        }

        public bool AreInterstitialAdsReady()
        {
            if (m_disabled)
            {
                return false;
            }

            return m_interstitialAd != null && m_interstitialAd.IsLoaded();
        }

        public void SetAdSpacing(int spacing)
        {
            m_adSpacing = spacing;
        }

        public void EnableAds()
        {
            // Cleared first because ShowBanner does nothing while disabled.
            m_disabled = false;

            ShowBanner();
        }

        public void DisableAds()
        {
            // Hidden before the flag is set, because HideBanner does nothing once disabled;
            // m_bannerVisible ends false, so EnableAds can show the banner again.
            HideBanner();

            m_disabled = true;
        }

        public bool AreAdsDisabled()
        {
            return m_disabled;
        }

        public void ShowBanner()
        {
            if (!m_disabled)
            {
                if (!m_bannerVisible)
                {
                    m_bannerVisible = true;

                    // With no view yet, only the flag is recorded, and HandleOnBannerLoaded
                    // applies it when a banner loads.
                    if (m_bannerView != null)
                    {
                        m_bannerView.Show();
                    }
                }
            }
        }

        public void HideBanner()
        {
            if (!m_disabled)
            {
                if (m_bannerVisible)
                {
                    m_bannerVisible = false;

                    if (m_bannerView != null)
                    {
                        m_bannerView.Hide();
                    }
                }
            }
        }

        public void ShowInterstitial(Action callback)
        {
            if (m_disabled)
            {
                callback.SafeInvoke();
                return;
            }

            // In the editor, or when no ad is loaded, the counter stays untouched: a load is
            // requested and the caller continues at once.
            if (!UnityEngine.Application.isEditor && m_interstitialAd != null && m_interstitialAd.IsLoaded())
            {
                // With spacing 2: counter 0 becomes 1 and the ad is skipped, 1 becomes 2 and is
                // skipped, then at 2 the counter resets and the ad shows, so one ad plays per
                // three loaded calls.
                if (m_currentAttempt < m_adSpacing)
                {
                    ++m_currentAttempt;
                    this.Save();

                    callback.SafeInvoke();
                }
                else
                {
                    m_currentAttempt = 0;
                    this.Save();

                    // Held until HandleOnInterstitialClosed runs it.
                    m_interstitialCallback = callback;
                    m_interstitialAd.Show();
                }
            }
            else
            {
                LoadInterstitial();
                callback.SafeInvoke();
            }
        }

        public void ShowVideoAd(Action callback)
        {
            if (m_disabled)
            {
                callback.SafeInvoke();
                return;
            }

            if (!UnityEngine.Application.isEditor && m_videoAd != null && m_videoAd.IsLoaded())
            {
                if (m_currentAttempt < m_adSpacing)
                {
                    ++m_currentAttempt;
                    this.Save();

                    callback.SafeInvoke();
                }
                else
                {
                    // The counter reset and the show both wait for LegalService's opt-in check to
                    // call back; the caller's callback runs later, from HandleOnVideoClosed.
                    m_legalService.CheckAdOptIn(() =>
                    {
                        m_currentAttempt = 0;
                        this.Save();

                        m_videoCallback = callback;
                        m_videoAd.Show();
                    });
                }
            }
            else
            {
                LoadVideoAd();
                callback.SafeInvoke();
            }
        }

        public void ShowRewardedAd(Action<bool> callback)
        {
            if (AreRewardedAdsReady())
            {
                // The rewarded ad plays only when it is ready, a connection attempt leaves the
                // service online, and opt-in is confirmed; the ready and online failures report
                // false.
                m_connectionService.RequestConnect(() =>
                {
                    if (m_connectionService.m_isOnline)
                    {
                        m_legalService.CheckAdOptIn(() =>
                        {
                            m_rewardedVideoCallback = callback;
                            UnityEngine.Advertisements.Advertisement.Show(k_rewardedVideoID, new UnityEngine.Advertisements.ShowOptions()
                            {
                                resultCallback = OnRewardedAdWatched
                            });
                        });
                    }
                    else
                    {
                        callback.SafeInvoke(false);
                    }
                });
            }
            else
            {
                callback.SafeInvoke(false);
            }
        }

        private void OnVideoAdWatched(UnityEngine.Advertisements.ShowResult result)
        {
            m_taskSchedulerService.ScheduleMainThreadTask(() =>
            {
                m_videoCallback.SafeInvoke();
                m_videoCallback = null;
            });
        }

        private void OnRewardedAdWatched(UnityEngine.Advertisements.ShowResult result)
        {
            bool success = false;

            // Only Finished counts as success; Skipped and Failed report false.
            switch (result)
            {
                case UnityEngine.Advertisements.ShowResult.Finished:
                    UnityEngine.Debug.Log("The ad was successfully shown.");
                    success = true;
                    break;

                case UnityEngine.Advertisements.ShowResult.Skipped:
                    UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
                    break;

                case UnityEngine.Advertisements.ShowResult.Failed:
                    UnityEngine.Debug.LogError("The ad failed to be shown.");
                    break;
            }

            m_rewardedVideoCallback.SafeInvoke(success);
            m_rewardedVideoCallback = null;
        }

        private void LoadBanner(string bannerID)
        {
            // A standard-size banner at the bottom of the screen.
            m_bannerView = new BannerView(bannerID, AdSize.Banner, AdPosition.Bottom);

            // Called when an ad request has successfully loaded.
            m_bannerView.OnAdLoaded += HandleOnBannerLoaded;

            // Build the ad request.
            AdRequest request = BuildAdRequest();

            // Load the banner with the request.
            m_bannerView.LoadAd(request);

            // Kept hidden until ShowBanner asks for it; the load event then reapplies the wanted
            // visibility.
            m_bannerView.Hide();
        }

        private void HandleOnBannerLoaded(object sender, EventArgs args)
        {
            // Loading finishes asynchronously, possibly after Show or Hide changed the flag, so
            // the view is matched to m_bannerVisible here.
            if (!m_bannerVisible)
            {
                m_bannerView.Hide();
            }
            else
            {
                m_bannerView.Show();
            }
        }

        private void CreateInterstitial()
        {
            if (m_interstitialAd != null)
            {
                // Unsubscribes the replaced ad so its close event no longer reaches this service.
                m_interstitialAd.OnAdClosed -= HandleOnInterstitialClosed;
            }

            m_interstitialAd = new InterstitialAd(m_interstitialID);

            m_interstitialAd.OnAdClosed += HandleOnInterstitialClosed;

            LoadInterstitial();
        }

        private void LoadInterstitial()
        {
            if (m_interstitialAd != null)
            {
                AdRequest request = BuildAdRequest();
                m_interstitialAd.LoadAd(request);
            }
        }

        private void HandleOnInterstitialClosed(object sender, EventArgs args)
        {
            m_taskSchedulerService.ScheduleMainThreadTask(() =>
            {
                m_interstitialCallback.SafeInvoke();
                m_interstitialCallback = null;
                // An interstitial is shown once: a new one is made and loaded for the next.
                CreateInterstitial();
            });
        }

        private void CreateVideoAd()
        {
            // The SDK's shared instance; the close handler is subscribed only here, and
            // CreateVideoAd is called only from OnCompleteInitialisation.
            m_videoAd = RewardBasedVideoAd.Instance;

            m_videoAd.OnAdClosed += HandleOnVideoClosed;

            LoadVideoAd();
        }

        private void LoadVideoAd()
        {
            if (m_videoAd != null)
            {
                AdRequest request = BuildAdRequest();
                m_videoAd.LoadAd(request, m_videoID);
            }
        }

        private void HandleOnVideoClosed(object sender, EventArgs args)
        {
            m_taskSchedulerService.ScheduleMainThreadTask(() =>
            {
                m_videoCallback.SafeInvoke();
                m_videoCallback = null;

                // The same shared object is reloaded so a video is ready for the next request.
                LoadVideoAd();
            });
        }

        private AdRequest BuildAdRequest()
        {
            // The "npa" extra set to "1" asks AdMob for non-personalised ads; it becomes "0" only
            // when LegalService allows personalised ads.
            string npaValue = "1";
            if (m_legalService.PersonalisedAdsEnabled)
            {
                npaValue = "0";
            }

            return new AdRequest
                .Builder()
                .AddExtra("npa", npaValue)
                .Build();
        }
    }
}
