/*
 * Tracks player progression flags and claimed rewards, and stores them on the server as one
 * user-data entry together with subclass data from the abstract hooks. After fetching its
 * services, it waits for a connection and loads progress. A successful load restores the flags,
 * may disable ads, grants start currencies once and then calls OnConnected. Changes only set
 * m_requestSave, and ServiceUpdate sends at most one save per call, so several changes in a frame
 * become one upload. Start currencies must be added before InitialisePlayer runs, which after a
 * successful load is right after the first retrieve.
 */
using CoreFramework;
using CoreFramework.Json;
using System.Collections.Generic;

namespace FrameworkOverlay
{
    public abstract class PlayerProgressionService : ConnectedService
    {
        // Store
        private const string k_keyProgression = "Progression";
        /// <summary>
        /// Keys inside the progression entry. Serialize writes them after the subclass data, so a
        /// subclass key with the same name is overwritten.
        /// </summary>
        private const string k_keyInitialised = "Init";
        private const string k_keyRated = "Rated";
        private const string k_keyTutorial = "TutoDone";
        private const string k_keyPurchaseMade = "PurchaseMade";
        private const string k_keyLinkRewards = "LinkRewards";

        protected AchievementService m_achievementService;
        protected ConnectionService m_connectionService;
        protected BankService m_bankService;
        protected ServerDataService m_serverDataService;
        protected AttributionService m_attributionService;
        protected MetricsService m_metricsService;
        protected SettingsService m_settingsService;
        protected AdService m_adService;

        // Status
        protected bool m_requestSave;
        private bool m_initialisedPlayer;
        private bool m_tutorialDone;
        private bool m_gameRated;
        private bool m_purchaseMade;

        // Properties
        public bool InitialisedPlayer { get { return m_initialisedPlayer; } }
        public bool TutorialDone { get { return m_tutorialDone; } }
        public bool Rated { get { return m_gameRated; } }
        public bool PurchaseMade { get { return m_purchaseMade; } }

        private Dictionary<string, int> m_startCurrencies = new Dictionary<string, int>();
        private List<string> m_claimedRewards = new List<string>();
        public List<string> ClaimedRewards { get { return m_claimedRewards; } }

        public override void OnCompleteInitialisation()
        {
            // Init
            m_achievementService = GlobalDirector.Service<AchievementService>();
            m_serverDataService = GlobalDirector.Service<ServerDataService>();
            m_attributionService = GlobalDirector.Service<AttributionService>();
            m_metricsService = GlobalDirector.Service<MetricsService>();
            m_bankService = GlobalDirector.Service<BankService>();
            m_adService = GlobalDirector.Service<AdService>();
            m_settingsService = GlobalDirector.Service<SettingsService>();

            // Wait for connection
            m_connectionService = GlobalDirector.Service<ConnectionService>();
            // Progress is loaded only after a connection exists. OnConnected is called from the
            // retrieve callbacks, not here.
            m_connectionService.CallWhenConnected(RetrieveProgress);
        }

        public override void ServiceUpdate()
        {
            if (m_requestSave == true)
            {
                // Cleared before saving, so a RequestSave made during the save is kept for the
                // next call.
                m_requestSave = false;
                UpdateProgress();
            }
        }

        public override System.Type GetBaseType()
        {
            return typeof(PlayerProgressionService);
        }

        public void RequestSave()
        {
            m_requestSave = true;
        }

        public void SetTutorialCompleted()
        {
            // The attribution and metrics events fire only on the first completion.
            if (m_tutorialDone == false)
            {
                m_attributionService.LogCompleteTutorialEvent();
                m_metricsService.LogEvent(MetricsIdentifiers.k_eventTutorialDone);
                m_tutorialDone = true;
                RequestSave();
            }
        }

        public void ResetTutorial()
        {
            if (m_tutorialDone == true)
            {
                m_tutorialDone = false;
                RequestSave();
            }
        }

        public void SetGameRated()
        {
            if (m_gameRated == false)
            {
                m_gameRated = true;
                RequestSave();
            }
        }

        public void AddStartCurrency(string currencyID, int amount)
        {
            // Ignored once the player is initialised, so it only affects the first grant.
            if (m_initialisedPlayer == false)
            {
                m_startCurrencies.AddOrUpdate(currencyID, amount);
            }
        }

        public void InitialisePlayer()
        {
            if (m_initialisedPlayer == false)
            {
                // Example: AddStartCurrency("coins", 100) followed by this call deposits 100 once.
                // A loaded Init flag of true skips the deposit.
                foreach (var currency in m_startCurrencies)
                {
                    m_bankService.Deposit(currency.Key, currency.Value);
                }

                m_initialisedPlayer = true;
                RequestSave();
            }
        }

        public void AddClaimedReward(string claimedReward)
        {
            // Requests a save on every call.
            m_claimedRewards.AddUnique(claimedReward);
            RequestSave();
        }

        public void Clear()
        {
            // Resets the tutorial, initialised and rated flags plus the subclass state, so a later
            // InitialisePlayer deposits the start currencies again.
            m_tutorialDone = false;
            m_initialisedPlayer = false;
            m_gameRated = false;
            ClearInternal();
            RequestSave();
        }

        // Data is retrieved from the server at start
        protected virtual void RetrieveProgress()
        {
            m_serverDataService.RetrievePlayerUserData(k_keyProgression,
            (dictionary) =>
            {
                // Missing flags load as false, so a new player with no saved entry goes through
                // InitialisePlayer and gets the start currencies.
                Deserialize(dictionary);
                TryDisableAds();
                InitialisePlayer();
                // Called only after ads and the start grant are settled.
                OnConnected();
            },
            () =>
            {
                // On a failed load, the player is not initialised from the defaults: that would
                // deposit the start currencies again and save the defaults over the server copy.
                TryDisableAds();
                OnConnected();
            });
        }

        // Save changes to server
        private void UpdateProgress()
        {
            // Sends the whole serialized state each time, not only the changed values.
            m_serverDataService.UpdateUserData(k_keyProgression, Serialize());
        }

        private void TryDisableAds()
        {
            // Ads are disabled only when a purchase was recorded and the settings ask for it. A
            // missing service skips the check.
            if (m_settingsService != null && m_adService != null && m_purchaseMade == true
                && m_settingsService.m_disableAdsAfterPurchase == true)
            {
                m_adService.DisableAds();
            }
        }

        private Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = SerializeInternal();
            data.AddOrUpdate(k_keyInitialised, m_initialisedPlayer);
            data.AddOrUpdate(k_keyTutorial, m_tutorialDone);
            data.AddOrUpdate(k_keyRated, m_gameRated);
            data.AddOrUpdate(k_keyPurchaseMade, m_purchaseMade);
            // Rewards are written only when there are any. Deserialize keeps the current list when
            // the key is absent.
            if (m_claimedRewards.Count > 0)
            {
                data.AddOrUpdate(k_keyLinkRewards, JsonWrapper.SerializeListOfTypes(m_claimedRewards));
            }

            return data;
        }

        private void Deserialize(Dictionary<string, object> jsonData)
        {
            m_initialisedPlayer = JsonWrapper.AsBool(JsonWrapper.GetValueOrDefault(jsonData, k_keyInitialised, false));
            m_tutorialDone = JsonWrapper.AsBool(JsonWrapper.GetValueOrDefault(jsonData, k_keyTutorial, false));
            m_gameRated = JsonWrapper.AsBool(JsonWrapper.GetValueOrDefault(jsonData, k_keyRated, false));
            m_purchaseMade = JsonWrapper.AsBool(JsonWrapper.GetValueOrDefault(jsonData, k_keyPurchaseMade, false));
            if (jsonData.ContainsKey(k_keyLinkRewards) == true)
            {
                // Replaces the list entirely with the saved one.
                m_claimedRewards = JsonWrapper.AsList<string>(JsonWrapper.GetValue(jsonData, k_keyLinkRewards));
            }
            // Subclass data is restored after the base flags from the same dictionary.
            DeserializeInternal(jsonData);
        }

        protected abstract Dictionary<string, object> SerializeInternal();
        protected abstract void DeserializeInternal(Dictionary<string, object> jsonData);
        protected abstract void ClearInternal();
    }
}
