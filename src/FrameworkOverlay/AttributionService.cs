/*
 * Wraps the Branch deep-linking and attribution SDK behind the DeepLinkingEnabled setting and
 * turns reward links into currency. Initialise starts a Branch session. When the session reports a
 * link, CallbackWithBranchUniversalObject stores the link's custom metadata, records its channel
 * as the acquisition type and raises OnDeepLinkReceived. ListenForRewards hooks CheckForRewards to
 * that event and replays a link already received, so it works before or after the session reports.
 * CheckForRewards passes an unclaimed offer to the reward subscribers, or, when there are none,
 * shows a popup and deposits the currency once the popup is dismissed.
 */
using CoreFramework;
using CoreFramework.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameworkOverlay
{
    public sealed class AttributionService : Service
    {
        /// <summary>
        /// Keys read from the JSON object held in the link's Reward parameter.
        /// </summary>
        private const string k_keyID = "ID";
        private const string k_keyReward = "Reward";
        private const string k_keyFrom = "From";

        private MetricsService m_metricsService;
        private PlayerProgressionService m_playerProgressionService;
        private PopupService m_popupService;
        private BankService m_bankService;

        private bool m_attributionEnabled;
        private bool m_showingPopup;

        /// <summary>
        /// Popup queued for reward notices; public so another popup can be used.
        /// </summary>
        public string m_popupID = "PopupInfo";

        /// <summary>
        /// Replaced wholesale by each link; empty means no link has arrived yet.
        /// </summary>
        private Dictionary<string, string> m_deepLinkParameters = new Dictionary<string, string>();

        event Action<Dictionary<string, string>> OnDeepLinkReceived;
        event Action<Dictionary<string, object>> OnRewardReceived;

        public override void OnCompleteInitialisation()
        {
            m_metricsService = GlobalDirector.Service<MetricsService>();
            m_playerProgressionService = GlobalDirector.Service<PlayerProgressionService>();
            m_popupService = GlobalDirector.Service<PopupService>();
            m_bankService = GlobalDirector.Service<BankService>();

            // Read once; when false, every Branch call made through CallIfEnabled is skipped.
            m_attributionEnabled = GameSettings.Instance().DeepLinkingEnabled;
        }

        public void Initialise()
        {
            CallIfEnabled(() => {
                Branch.initSession(CallbackWithBranchUniversalObject);
            });
        }

        public bool DeepLinkReceived()
        {
            return m_attributionEnabled && m_deepLinkParameters.Count > 0;
        }

        public Dictionary<string, string> GetDeepLinkData()
        {
            // Returns the stored instance, not a copy; a later link replaces the field rather than
            // changing this dictionary.
            return m_deepLinkParameters;
        }

        public object GetDeepLinkData(string key)
        {
            // Stays null when the key is missing.
            object linkData = null;

            if (m_deepLinkParameters.ContainsKey(key))
            {
                linkData = m_deepLinkParameters[key];
            }

            return linkData;
        }

        public void SetID(string userID)
        {
            CallIfEnabled(() =>
            {
                Branch.setIdentity(userID);
            });
        }

        public void LogCustomEvent(string eventName)
        {
            CallIfEnabled(() => {
                Branch.userCompletedAction(eventName);
            });
        }

        public void LogCustomEvent(string eventName, Dictionary<string, object> dictionary)
        {
            CallIfEnabled(() => {
                Branch.userCompletedAction(eventName, dictionary);
            });
        }

        public void LogCompleteTutorialEvent()
        {
            LogBranchEvent(BranchEventType.COMPLETE_TUTORIAL);
        }

        public void LogPurchaseEvent()
        {
            LogBranchEvent(BranchEventType.PURCHASE);
        }

        public void ListenForRewards(Action<Dictionary<string, object>> rewardCallback = null)
        {
            // With the null default, adding the delegate leaves the event unchanged.
            OnRewardReceived += rewardCallback;

            OnDeepLinkReceived += CheckForRewards;

            // Replays a link that arrived before listening began.
            if (DeepLinkReceived())
            {
                OnDeepLinkReceived.SafeInvoke(m_deepLinkParameters);
            }
        }

        public void StopListeningForRewards(Action<Dictionary<string, object>> rewardCallback = null)
        {
            OnDeepLinkReceived -= CheckForRewards;
            OnRewardReceived -= rewardCallback;
        }

        private void CallIfEnabled(Action callback)
        {
            if (m_attributionEnabled)
            {
                callback.SafeInvoke();
            }
        }

        private void CallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error)
        {
            // On error the previously stored parameters are kept.
            if (error != null)
            {
                UnityEngine.Debug.LogError("Error : " + error);
            }
            else if (universalObject != null && universalObject.metadata != null)
            {
                m_deepLinkParameters = universalObject.metadata.GetCustomMetadata();

                // An empty channel leaves the acquisition type unchanged.
                if (!String.IsNullOrEmpty(linkProperties.channel))
                {
                    m_metricsService.SetAcquisitionType(linkProperties.channel);
                }

                OnDeepLinkReceived.SafeInvoke(m_deepLinkParameters);
            }
        }

        private void LogBranchEvent(BranchEventType eventType)
        {
            CallIfEnabled(() => {
                BranchEvent be = new BranchEvent(eventType);
                Branch.sendEvent(be);
            });
        }

        private void CheckForRewards(Dictionary<string, string> linkData)
        {
            // While a reward popup is pending, further links are ignored, not queued.
            if (!m_showingPopup)
            {
                string rewardString = linkData.GetValueOrDefault(k_keyReward, string.Empty);

                if (!string.IsNullOrEmpty(rewardString))
                {
                    Dictionary<string, object> rewardData = JsonWrapper.Deserialize(rewardString).AsDictionary(true);
                    string offerID = rewardData.GetValueOrDefault(k_keyID, string.Empty).AsString();

                    // Requires an offer ID that has not been claimed yet, which stops the same
                    // link granting twice.
                    if (!string.IsNullOrEmpty(offerID) && !m_playerProgressionService.ClaimedRewards.Contains(offerID))
                    {
                        // Subscribers receive the raw reward data and the offer is marked claimed
                        // immediately; crediting the reward is left to them.
                        if (OnRewardReceived != null && OnRewardReceived.GetInvocationList().Length > 0)
                        {
                            OnRewardReceived.SafeInvoke(rewardData);
                            m_playerProgressionService.AddClaimedReward(offerID);
                        }
                        else
                        {
                            CurrencyItem reward = new CurrencyItem();
                            reward.Deserialize(rewardData);

                            // A non-positive value or a missing currency ID shows nothing and
                            // leaves the offer unclaimed.
                            if (reward.m_value > 0 && !string.IsNullOrEmpty(reward.m_currencyID))
                            {
                                m_showingPopup = true;

                                string fromID = rewardData.GetValueOrDefault(k_keyFrom, string.Empty).AsString();

                                PopupView popup = m_popupService.QueuePopup(m_popupID, true);
                                popup.SetLocalisedHeaderText("RewardsHeader");
                                popup.SetLocalisedBodyText("RewardsBodyFormat", reward.m_value, fromID);
                                // The deposit, the claim and the metrics wait until the player
                                // dismisses the popup, which also re-opens CheckForRewards.
                                popup.OnPopupDismissed += (popupView) =>
                                {
                                    m_bankService.Deposit(reward);
                                    m_playerProgressionService.AddClaimedReward(offerID);
                                    m_metricsService.LogSourceCreditsEvent(reward.m_value, MetricsIdentifiers.k_valueReward, offerID);
                                    m_showingPopup = false;
                                };
                            }
                        }
                    }
                }
            }
        }
    }
}
