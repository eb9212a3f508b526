/*
 * Project-wide settings asset, loaded from Resources and shared through a static Instance. It
 * stores feature flags, store and share URLs, and ads and purchase data, and exposes them through
 * read-only properties and getters. Some getters pick values by device, and one builds a lookup
 * lazily on first use. It also caches the running game's own GameData, found by m_gameID in the
 * games loader, and the app version parsed from Application.version.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;

namespace FrameworkOverlay
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "GameSettings", order = 100)]
    public sealed class GameSettings : ScriptableObject
    {
        #region Constants

        private const string    k_settingsFile      = "GameSettings";
        private const string    k_defaultSettings   = "GameSettings_Default";

        #endregion

        #region Public Fields

        // Prefabs
        public      bool       m_debugBuild        = false;

        // General Settings
        public  string                  m_gameID            = "";

        // Authentication
        [SerializeField] private    bool                    m_googleEnabled             = false;
        [SerializeField] private    bool                    m_facebookEnabled           = true;
        [SerializeField] private    bool                    m_apConversionEnabled       = true;
        /// <summary>
        /// These four manifest flags are read only by GetPublisherManifestKey and
        /// GetTitleManifestKey.
        /// </summary>
        [SerializeField] private    bool                    m_checkPublisherManifestLive   = false;
        [SerializeField] private    bool                    m_checkPublisherManifestSandbox   = true;
        [SerializeField] private    bool                    m_checkTitleManifestLive = false;
        [SerializeField] private    bool                    m_checkTitleManifestSandbox   = true;

        /// <summary>
        /// These four flags and m_leaderboardsDisplayed feed the page visibility map built by
        /// GetPagesVisibility.
        /// </summary>
        [SerializeField] private    bool                    m_profileDisplayed      = true;
        [SerializeField] private    bool                    m_gamesDisplayed        = true;
        [SerializeField] private    bool                    m_friendsDisplayed      = true;
        [SerializeField] private    bool                    m_achievementsDisplayed = true;

        /// <summary>
        /// Cache built on the first GetPagesVisibility call; it is not serialized.
        /// </summary>
        private Dictionary<PageType, bool>  m_visiblePages = new Dictionary<PageType, bool>();

        // Leaderboard
        [SerializeField] private    bool                    m_leaderboardsDisplayed = false;
        /// <summary>
        /// m_leaderboardsDisplayed controls the Leaderboard page in the visibility map, while this
        /// flag is only exposed through LeaderboardsEnabled.
        /// </summary>
        [SerializeField] private    bool                    m_leaderboardsEnabled   = false;
        [SerializeField] private    List<string>            m_leaderboardNames      = new List<string>();

        // Multiplayer
        [SerializeField] private    bool                    m_multiplayerEnabled          = false;
        [SerializeField] private    bool                    m_requiresConnection          = false;
        [SerializeField] private    bool                    m_turnBasedChallenge          = false;

        // Deep Linking
        [SerializeField] private    bool                    m_deepLinkingEnabled          = false;

        // Cross Promotion
        [UnityEngine.Tooltip("The URL that will be shared (ideally a branch link)")]
        [SerializeField] private    string                  m_urlShare           = string.Empty;
        [SerializeField] private    string                  m_urlApple           = string.Empty;
        [SerializeField] private    string                  m_urlAmazon          = string.Empty;
        [SerializeField] private    string                  m_urlGoogle          = string.Empty;

        // Ads
        [SerializeField]    private    bool                 m_adsEnabled                  = false;
        [SerializeField]    private    AdsData              m_adsDataAndroid              = new AdsData();
        [SerializeField]    private    AdsData              m_adsDataiOS                  = new AdsData();

        // IAPs
        [SerializeField]    private    string                 m_catalogVersion              = "1";
        [SerializeField]    private    string                 m_storeIDAndroid              = "GooglePlay";
        [SerializeField]    private    string                 m_storeIDiOS                  = "iOS";
        [SerializeField]    private    bool                   m_usingIAPs                   = false;

        #endregion

        #region Private Fields

        /// <summary>
        /// Shared by every Instance() call once an asset has been loaded.
        /// </summary>
        private static  GameSettings     s_instance  = null;

        // The current version of the app, we used this to allow compatability in previously saved data etc
        private Version m_currentVersion;
        private GameData m_gameData = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Getter-only properties, so other code can read these serialized flags but cannot assign
        /// them.
        /// </summary>
        public bool FacebookEnabled { get { return m_facebookEnabled; } }
        public bool GoogleEnabled { get { return m_googleEnabled; } }

        public bool APConversionEnabled { get { return m_apConversionEnabled; } }

        public bool LeaderboardsEnabled { get { return m_leaderboardsEnabled; } }
        public List<string> LeaderboardNames { get { return m_leaderboardNames; } }

        public bool MultiplayerEnabled { get { return m_multiplayerEnabled; } }
        public bool RequiresConnection { get { return m_requiresConnection; } }
        public bool TurnBasedChallenge { get { return m_turnBasedChallenge; } }

        public bool DeepLinkingEnabled { get { return m_deepLinkingEnabled; } }

        public bool AdsEnabled { get { return m_adsEnabled; } }

        public bool IAPsEnabled {  get { return m_usingIAPs; } }

        public string CatalogVersion { get { return m_catalogVersion; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads the GameSettings asset from Resources and falls back to GameSettings_Default when
        /// it is missing. If neither exists the result is null, and the next call tries loading
        /// again, since only a loaded asset is cached.
        /// </summary>
        public static GameSettings Instance()
        {
            if( s_instance == null )
            {
                GameSettings localSettings = Resources.Load(k_settingsFile) as GameSettings;
                if( localSettings != null )
                {
                    s_instance = localSettings;
                }
                else
                {
                    localSettings = Resources.Load(k_defaultSettings) as GameSettings;
                    s_instance = localSettings;
                }
            }

            return s_instance;
        }

        /// <summary>
        /// The map is built only while it is empty, so changes to the display flags after the first
        /// call are not picked up.
        /// </summary>
        public Dictionary<PageType, bool> GetPagesVisibility()
        {
            if( m_visiblePages.Count == 0 )
            {
                m_visiblePages = new Dictionary<PageType, bool>()
                {
                    { PageType.Profile, m_profileDisplayed },
                    { PageType.Games , m_gamesDisplayed },
                    { PageType.Friends, m_friendsDisplayed },
                    { PageType.Achievements, m_achievementsDisplayed },
                    { PageType.Leaderboard, m_leaderboardsDisplayed }
                };
            }

            return m_visiblePages;
        }

        /// <summary>
        /// Page types outside the five in the map, such as GameDetail, count as hidden.
        /// </summary>
        public bool IsPageVisible( PageType pageType )
        {
            return GetPagesVisibility().GetValueOrDefault(pageType, false);
        }

        /// <summary>
        /// Looks up the running game's own entry by m_gameID. Only a found entry is cached. A call
        /// before the games are loaded, or for an ID missing from the catalogue, returns null and
        /// is retried on the next call.
        /// </summary>
        public GameData GetGameData()
        {
            if( m_gameData == null )
            {
                GameDataLoader gameLoader = GlobalDirector.Service<MetadataService>().GetLoader<GameData>() as GameDataLoader;
                m_gameData = gameLoader.GetItem(m_gameID);
            }

            return m_gameData;
        }

        /// <summary>
        /// Parsed once with System.Version, so Application.version must be dotted and numeric, such
        /// as "1.4.2"; other forms make the Version constructor throw.
        /// </summary>
        public Version GetCurrentVersion()
        {
            if( m_currentVersion == null )
            {
                m_currentVersion = new Version(Application.version);
            }

            return m_currentVersion;
        }

        /// <summary>
        /// Gets the share URL
        /// </summary>
        public string GetShareURL( )
        {
            return m_urlShare;
        }

        /// <summary>
        /// Gets the store URL
        /// </summary>
        public string GetStoreURL( )
        {
            string urlPath = string.Empty;

            // Same device rule as the game detail page: m_urlAmazon where IsKindle is true,
            // m_urlGoogle elsewhere.
            if( DeviceUtils.IsKindle() )
            {
                urlPath = m_urlAmazon;
            }
            else
            {
                urlPath = m_urlGoogle;
            }

            return urlPath;
        }

        public AdsData GetAdsData()
        {
            return m_adsDataAndroid;
        }

        public string GetIAPStoreID()
        {
            return m_storeIDAndroid;
        }

        /// <summary>
        /// Sandbox takes precedence: with both flags set the sandbox key is returned, and with
        /// neither set the result is empty.
        /// </summary>
        public string GetPublisherManifestKey()
        {
            string manifestKey = string.Empty;

            if( m_checkPublisherManifestSandbox )
            {
                manifestKey = "MasterManifestSandbox";
            }
            else if( m_checkPublisherManifestLive )
            {
                manifestKey = "MasterManifest";
            }

            return manifestKey;
        }

        /// <summary>
        /// Follows the same sandbox-first rule as GetPublisherManifestKey.
        /// </summary>
        public string GetTitleManifestKey()
        {
            string manifestKey = string.Empty;

            if( m_checkTitleManifestSandbox )
            {
                manifestKey = "GameManifestSandbox";
            }
            else if( m_checkTitleManifestLive )
            {
                manifestKey = "GameManifest";
            }

            return manifestKey;
        }
        #endregion
    }
}
