/*
 * Base service that downloads a per-game settings JSON file after the master manifest updates.
 * LoadFrameworkSettings applies the framework-wide keys, then the subclass reads its own keys in
 * LoadSettings. After that m_loaded is set and OnSettingsLoaded is raised.
 */
using System;
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Handles downloading all the settings for the game
    /// </summary>
    public abstract class SettingsService : Service
    {
        #region Constants

        /// <summary>
        /// Filled with the running game's ID: game ID "Solitaire" gives
        /// "GameSettingsData/Solitaire.json".
        /// </summary>
        private const string k_settingsFileIDFormat = "GameSettingsData/{0}.json";
        private const string k_keyFacebookInvitesEnabled = "FacebookInvitesEnabled";
        private const string k_keyFriendCachingHours = "FriendCachingHours";
        private const string k_keyDisableAdAfterPurchase = "DisableAdAfterPurchase";
        private const string k_keyVideoAdSpacing = "VideoAdSpacing";

        #endregion

        #region Events

        public event Action OnSettingsLoaded;

        #endregion

        #region Constructor

        /// <summary>
        /// Defaults that hold unless the settings file supplies other values: invites on, 48
        /// caching hours, ad spacing 0 and ads disabled after purchase.
        /// </summary>
        public SettingsService()
        {
            m_loaded = false;
            m_facebookInvitesEnabled = true;
            m_friendCachingHours = 48;
            m_videoAdSpacing = 0;
            m_disableAdsAfterPurchase = true;
        }

        #endregion

        #region ManagerService implementation

        public override void OnCompleteInitialisation()
        {
            string fileID = string.Format(k_settingsFileIDFormat, GameSettings.Instance().m_gameID);

            m_resourceDownloaderService = GlobalDirector.Service<ResourceDownloaderService>();
            m_adService = GlobalDirector.Service<AdService>();

            // Load the settings when the general manifest is loaded
            m_resourceDownloaderService.OnMasterManifestUpdated += ()=>
            {
                // Load the settings, when the settings file is downloaded
                if( m_resourceDownloaderService.HasResourceID(fileID) )
                {
                    // The handler stays subscribed, so each manifest update requests the file
                    // again and raises OnSettingsLoaded again. If the manifest lacks this file ID,
                    // nothing is requested and m_loaded stays false.
                    m_resourceDownloaderService.RequestJsonDictionary(fileID, (jsonData) =>
                    {
                        // A null result skips both loaders, but the service is still marked loaded
                        // and the event is still raised, so the current values stay in place.
                        if( jsonData != null )
                        {
                            LoadFrameworkSettings(jsonData);
                            LoadSettings(jsonData);
                        }

                        m_loaded = true;
                        OnSettingsLoaded.SafeInvoke();
                    });
                }
            };
        }

        public override System.Type GetBaseType()
        {
            return typeof(SettingsService);
        }

        /// <summary>
        /// Called after the framework keys are applied, with the same dictionary.
        /// </summary>
        protected abstract void LoadSettings( Dictionary<string, object> jsonData );

        /// <summary>
        /// Only keys present in the file override the current values.
        /// </summary>
        private void LoadFrameworkSettings(Dictionary<string, object> jsonData)
        {
            if( jsonData.ContainsKey(k_keyFacebookInvitesEnabled) )
            {
                m_facebookInvitesEnabled = jsonData.GetBool(k_keyFacebookInvitesEnabled);
            }

            if( jsonData.ContainsKey(k_keyFriendCachingHours) )
            {
                m_friendCachingHours = jsonData.GetInt(k_keyFriendCachingHours );
            }

            if( jsonData.ContainsKey(k_keyVideoAdSpacing) )
            {
                m_videoAdSpacing = jsonData.GetInt(k_keyVideoAdSpacing, false);
            }

            if( jsonData.ContainsKey(k_keyDisableAdAfterPurchase) )
            {
                m_disableAdsAfterPurchase = jsonData.GetBool(k_keyDisableAdAfterPurchase );
            }

            // The ad spacing is pushed to the ad service on every load. When the file has no
            // VideoAdSpacing key, the current value is sent, which is 0 by default.
            if( m_adService != null )
            {
                m_adService.SetAdSpacing(m_videoAdSpacing);
            }
        }

        #endregion

        #region Member Fields

        public  bool    m_loaded { get; private set; }

        public  bool        m_facebookInvitesEnabled { get; protected set; }
        public  int         m_friendCachingHours { get; protected set; }
        public  int         m_videoAdSpacing { get; private set; }
        public  bool        m_disableAdsAfterPurchase { get; private set; }

        AdService m_adService;
        ResourceDownloaderService   m_resourceDownloaderService;
        #endregion
    }
}
