/*
 * Drives the game detail page. It receives a GameData through SetPageData, fills the view on
 * refresh and reacts to the view's store and friend events. On refresh it shows the store button
 * only for other games that have a URL for this device, resets the description scroll to the top
 * and, when the Friends page is enabled, fetches friend profiles before invoking the refresh
 * callback. Store presses log a cross-promotion metric and open the store URL; friend presses go
 * to the friend profile page.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;

namespace FrameworkOverlay
{
    public sealed class GameDetailPageController : PageController
    {
        #region Member Fields

        // Views
        private GameDetailPageView m_gameDetailPageView;

        // Services references
        private FriendsService m_friendsService;
        private MetricsService m_metricsService;

        #endregion

        #region Private Fields

        // Data for the game this page is showing
        private GameData m_gameData;

        // If this game allows you to see friends
        private bool m_showFriends = true;

        #endregion

        #region Constructor

        /// <summary>
        /// pageView is expected to be a GameDetailPageView. The friends section is shown or hidden
        /// once here, from the Friends page setting, and is not revisited on refresh.
        /// </summary>
        public GameDetailPageController(LocalDirector localDirector, PageView pageView) 
            : base(localDirector, pageView)
        {
            m_gameDetailPageView = pageView as GameDetailPageView;
            m_showFriends = GameSettings.Instance().IsPageVisible(PageType.Friends);

            m_gameDetailPageView.FriendsObject.SafeSetActive(m_showFriends);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Accepts null or a GameData; any other type is logged and leaves the previously set game
        /// in place. RefreshInternal reads m_gameData, so a game must be set before refreshing.
        /// </summary>
        public override void SetPageData(object data)
        {
            if( data == null || data is GameData )
            {
                m_gameData = data as GameData;
            }
            else
            {
                Debug.LogError("The data passed should be GameData.");
            }
        }

        protected override void InitialiseInternal(Action callback)
        {
            // Get the service references we need
            m_metricsService = GlobalDirector.Service<MetricsService>();
            m_friendsService = GlobalDirector.Service<FriendsService>();

            // Listen to UI events
            m_gameDetailPageView.OnStorePressed += OnStorePressed;
            m_gameDetailPageView.OnFriendSelected += OnFriendSelected;

            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            // Update the game item
            m_gameDetailPageView.m_gameItem.Initialise(m_gameData);

            // Show/hide the store button
            bool showStoreURL = (GetStoreURL(m_gameData) != string.Empty) && (m_gameData.m_id != GameSettings.Instance().m_gameID);
            // The button is hidden when this device has no store URL for the game, or when the
            // page shows the running game itself, compared through m_gameID.
            m_gameDetailPageView.SetStoreButtonVisible(showStoreURL);

            // Update the game description
            m_gameDetailPageView.m_gameDescription.SafeText(m_gameData.m_description.LocaliseGames());
            // normalizedPosition (0, 1) scrolls the description to its top-left.
            m_gameDetailPageView.m_gameDescriptionScrollRect.normalizedPosition = new Vector2(0, 1);

            // Update all the friend images
            if( m_showFriends )
            {
                // With friends shown, the refresh callback only runs after the profiles arrive.
                // The friend request list is ignored here.
                m_friendsService.RetrieveFriendsProfile(
                    ( List<ProfileData> profiles, List<ProfileData> requests) =>
                    {
                        m_gameDetailPageView.RefreshFriends(profiles, m_gameData);
                        callback.SafeInvoke();
                        // Set again after the friend cards are rebuilt, so the scroll ends at the
                        // top once the refresh completes.
                        m_gameDetailPageView.m_gameDescriptionScrollRect.normalizedPosition = new Vector2(0, 1);
                    });
            }
            else
            {
                callback.SafeInvoke();
            }
        }

        protected override void OnBackButtonPressed()
        {
            OverlayLocalDirector.ShowOverlay(PageType.Games);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called when the store button is pressed
        /// </summary>
        private void OnStorePressed( GameData gameData )
        {
            string urlPath = GetStoreURL(gameData);
            // An empty URL means this device has no store for the game, so nothing is logged or
            // opened.
            if( urlPath != string.Empty )
            {
                m_metricsService.LogEvent(MetricsIdentifiers.k_eventCrossPromo,
                    MetricsIdentifiers.k_keyItemName, gameData.m_name );

                Application.OpenURL(urlPath );
            }
        }

        /// <summary>
        /// Gets the store URL of the game for this device
        /// </summary>
        private string GetStoreURL( GameData gameData )
        {
            string urlPath = string.Empty;

            // Devices where IsKindle is true use m_urlAmazon and all others use m_urlGoogle.
            if( DeviceUtils.IsKindle() )
            {
                urlPath = gameData.m_urlAmazon;
            }
            else
            {
                urlPath = gameData.m_urlGoogle;
            }

            return urlPath;
        }

        /// <summary>
        /// Called when a friend is selected
        /// </summary>
        private void OnFriendSelected( ProfileData profileData)
        {
            m_overlayDirector.RequestPageChange(PageType.FriendProfile, profileData);
        }

        #endregion
    }
}
