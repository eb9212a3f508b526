/*
 * Gives game code many logging entry points that all end in one of the private LogFirebaseEvent
 * overloads. Convenience methods turn their arguments into MetricsParam values: resource
 * sink/source events carry currency, amount, item type and item ID. Progress events carry the
 * level and, when nonzero, a score. Purchase events carry the item ID plus either currency and
 * amount or a failure reason. Fixed currency IDs are filled in by the credits and AP variants.
 * Initialisation waits for a connection before reading the login's player ID, subject to the ad
 * consent held by LegalService.
 */
using CoreFramework;
using System.Collections.Generic;

namespace FrameworkOverlay
{
    public sealed class MetricsService : Service
    {
        LoginService m_loginService;
        FacebookService m_facebookService;
        ConnectionService m_connectionService;

        public MetricsService()
        {

        }

        public override void OnCompleteInitialisation()
        {
            LegalService legalService = GlobalDirector.Service<LegalService>();
            m_loginService = GlobalDirector.Service<LoginService>();
            m_connectionService = GlobalDirector.Service<ConnectionService>();

            // Runs once connected. The login's ID is replaced by an empty string when the player
            // has not opted into personalised ads.
            m_connectionService.CallWhenConnected(() =>
           {
               string playfabID = m_loginService.m_playFabID;
               if (legalService.PersonalisedAdsEnabled == false)
               {
                   playfabID = string.Empty;
               }
           });
        }

        public void SetAcquisitionType(string channel)
        {
            // A null or empty channel is ignored.
            if (string.IsNullOrEmpty(channel) == false)
            {
                string acquisitionType = channel;
                // Known channels map through the lookup table. An unknown channel is used as the
                // acquisition type unchanged.
                if (MetricsIdentifiers.k_channelsToAcquisition.ContainsKey(channel) == true)
                {
                    acquisitionType = MetricsIdentifiers.k_channelsToAcquisition[channel];
                }
            }
        }

        public void LogEvent(string eventID)
        {
            LogFirebaseEvent(eventID);
        }

        public void LogEvent(string eventID, CurrencyItem currencyItem)
        {
            // Two parameters bind to the params overload. A null currencyItem throws here when its
            // fields are read.
            LogEvent(eventID,
                new MetricsParam(MetricsIdentifiers.k_keyCurrency, currencyItem.m_currencyID),
                new MetricsParam(MetricsIdentifiers.k_keyAmount, currencyItem.m_value));
        }

        public void LogEvent(string eventID, string itemID, CurrencyItem currencyItem)
        {
            LogEvent(eventID,
                new MetricsParam(MetricsIdentifiers.k_keyItemID, itemID),
                new MetricsParam(MetricsIdentifiers.k_keyCurrency, currencyItem.m_currencyID),
                new MetricsParam(MetricsIdentifiers.k_keyAmount, currencyItem.m_value));
        }

        public void LogEvent(string eventID, string key, string value)
        {
            // With one parameter, the LogEvent(string, MetricsParam) overload wins over the params
            // form, because it applies without expanding the array.
            LogEvent(eventID, new MetricsParam(key, value));
        }

        public void LogEvent(string eventID, string key, int value)
        {
            LogEvent(eventID, new MetricsParam(key, value));
        }

        public void LogEvent(string eventID, string key, float value)
        {
            LogEvent(eventID, new MetricsParam(key, value));
        }

        public void LogEvent(string eventID, MetricsParam parameter)
        {
            LogFirebaseEvent(eventID, parameter);
        }

        public void LogEvent(string eventID, params MetricsParam[] metricsParams)
        {
            LogFirebaseEvent(eventID, metricsParams);
        }

        public void LogEvent(string eventID, List<MetricsParam> metricsParams)
        {
            LogFirebaseEvent(eventID, metricsParams);
        }

        public void LogSinkEvent(string currencyID, int amount, string itemType, string itemID)
        {
            LogResourceEvent(MetricsIdentifiers.k_eventSink, currencyID, amount, itemType, itemID);
        }

        public void LogSinkCreditsEvent(int amount, string itemType, string itemID)
        {
            // Fixes the currency ID, and the rest goes through LogSinkEvent as given.
            LogSinkEvent("credits", amount, itemType, itemID);
        }

        public void LogSinkAPEvent(int amount, string itemType, string itemID)
        {
            LogSinkEvent("AP", amount, itemType, itemID);
        }

        public void LogSourceEvent(string currencyID, int amount, string itemType, string itemID)
        {
            LogResourceEvent(MetricsIdentifiers.k_eventSource, currencyID, amount, itemType, itemID);
        }

        public void LogSourceCreditsEvent(int amount, string itemType, string itemID)
        {
            LogSourceEvent("credits", amount, itemType, itemID);
        }

        public void LogSourceAPEvent(int amount, string itemType, string itemID)
        {
            LogSourceEvent("AP", amount, itemType, itemID);
        }

        public void LogProgressStartEvent(string levelID, int score = 0)
        {
            // A score of 0 counts as no score. Example: LogProgressStartEvent("L1") logs only the
            // level, while a score of 120 logs level and score. A real score of zero is therefore
            // logged without a score parameter.
            if (score == 0)
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelStart, levelID);
            }
            else
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelStart, levelID, score);
            }
        }

        public void LogProgressCompleteEvent(string levelID, int score = 0)
        {
            if (score == 0)
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelEnd, levelID);
            }
            else
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelEnd, levelID, score);
            }
        }

        public void LogProgressFailEvent(string levelID, int score = 0)
        {
            if (score == 0)
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelFail, levelID);
            }
            else
            {
                LogProgressEvent(MetricsIdentifiers.k_eventLevelFail, levelID, score);
            }
        }

        public void LogPurchaseEvent(string itemID)
        {
            // Goes straight to the key/value overload without building a MetricsParam, unlike the
            // other purchase variant.
            LogFirebaseEvent(MetricsIdentifiers.k_eventPurchase, MetricsIdentifiers.k_keyItemID, itemID);
        }

        public void LogPurchaseEvent(string itemID, string currencyID, int amount)
        {
            // Wraps currency and amount in a CurrencyItem, so the event gets item ID, currency and
            // amount parameters.
            LogEvent(MetricsIdentifiers.k_eventPurchase, itemID, new CurrencyItem(currencyID, amount));
        }

        public void LogPurchaseFailEvent(string itemID, string reason)
        {
            List<MetricsParam> metricsParams = new List<MetricsParam>()
            {
                new MetricsParam(MetricsIdentifiers.k_keyItemID, itemID),
                new MetricsParam(MetricsIdentifiers.k_keyReason, reason),
            };

            // A list binds to the List overload, not the params one.
            LogEvent(MetricsIdentifiers.k_eventPurchaseFail, metricsParams);
        }

        /// <summary>
        /// Shared by the sink and source methods; only the event ID differs between them.
        /// </summary>
        private void LogResourceEvent(string eventID, string currencyID, int amount, string itemType, string itemID)
        {
            List<MetricsParam> metricsParams = new List<MetricsParam>()
            {
                new MetricsParam(MetricsIdentifiers.k_keyCurrency, currencyID),
                new MetricsParam(MetricsIdentifiers.k_keyAmount, amount),
                new MetricsParam(MetricsIdentifiers.k_keyItemType, itemType),
                new MetricsParam(MetricsIdentifiers.k_keyItemID, itemID),
            };

            LogEvent(eventID, metricsParams);
        }

        private void LogProgressEvent(string eventID, string levelID)
        {
            LogEvent(eventID, MetricsIdentifiers.k_keyLevel, levelID);
        }

        /// <summary>
        /// Used only for a nonzero score; the two-argument overload covers the level-only case.
        /// </summary>
        private void LogProgressEvent(string eventID, string levelID, int score)
        {
            List<MetricsParam> metricsParams = new List<MetricsParam>()
            {
                new MetricsParam(MetricsIdentifiers.k_keyLevel, levelID),
                new MetricsParam(MetricsIdentifiers.k_keyScore, score),
            };

            LogEvent(eventID, metricsParams);
        }

        /// <summary>
        /// Every public logging path ends in one of these overloads.
        /// </summary>
        private void LogFirebaseEvent(string eventID)
        {
        }

        private void LogFirebaseEvent(string eventID, string key, string parameter)
        {
        }

        private void LogFirebaseEvent(string eventID, MetricsParam parameter)
        {
        }

        private void LogFirebaseEvent(string eventID, params MetricsParam[] metricsParams)
        {
        }

        private void LogFirebaseEvent(string eventID, List<MetricsParam> metricsParams)
        {
        }
    }
}
