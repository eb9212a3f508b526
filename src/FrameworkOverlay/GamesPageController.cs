/*
 * Controls the games list page. Once the games loader reports its data, it fills the view with the
 * visible games, and it sends a selected game to the detail page as that page's data.
 */
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    public sealed class GamesPageController : PageController
    {
        #region Constructor

        public GamesPageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_gamesPageView = pageView as GamesPageView;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Initialisation completes only after the loader's data has loaded, since the callback
        /// runs inside the OnDataLoaded handler after the list is built.
        /// </summary>
        protected override void InitialiseInternal(System.Action callback)
        {
            // Get the service references we will need
            m_gamesPageView.OnGameSelected += OnGameSelected;

            m_gameLoader = GlobalDirector.Service<MetadataService>().GetLoader<GameData>() as GameDataLoader;
            m_gameLoader.OnDataLoaded.CallWhenTriggered(
                    () =>
                    {
                        InitialiseGames();
                        callback.SafeInvoke();
                    } );
        }

        /// <summary>
        /// The first refresh comes right after the build done in InitialiseInternal, so it skips
        /// rebuilding. Later refreshes rebuild the list from the loader's current data.
        /// </summary>
        protected override void RefreshInternal(System.Action callback)
        {
            if( m_firstInitialisation )
            {
                m_firstInitialisation = false;
            }
            else
            {
                InitialiseGames();
            }

            callback.SafeInvoke();
        }

        #endregion

        #region Private Methods

        private void InitialiseGames()
        {
            // Load the visible games
            List<GameData>  gameList  = m_gameLoader.GetVisibleGames();

            // Create a game item for each game
            m_gamesPageView.RefreshGames(gameList);
        }

        private void OnGameSelected( GameData gameData )
        {
            // The GameData is passed as page data, which GameDetailPageController.SetPageData
            // accepts.
            m_overlayDirector.RequestPageChange(PageType.GameDetail, gameData);
        }

        #endregion

        #region Member Fields

        // Service references
        private GameDataLoader        m_gameLoader;

        // Views
        private GamesPageView         m_gamesPageView;
        private bool                  m_firstInitialisation   = true;

        #endregion
    }
}
