/*
 * Configures a metadata downloader for the single games catalogue file and offers filtered views
 * of the loaded GameData entries by their visibility and cross-promotion flags.
 */
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    public sealed class GameDataLoader : MetadataDownloader<GameData>
    {
        #region Constants

        private const string k_jsonFileID = "Games.json";
        private const string k_jsonFilePath = "Cache/Games.json";

        #endregion

        #region Service Methods

        /// <summary>
        /// The resource ID, cache path, load behaviour and file type are assigned before
        /// base.Init() is called, so they are already in place when the base initialisation runs.
        /// </summary>
        protected override void Init()
        {
            m_resourceID        = k_jsonFileID;
            m_dataPath          = k_jsonFilePath;
            m_loaderBehaviour   = LoaderBehaviour.LoadAllDelayed;
            m_fileType          = FileType.SingleFile;

            base.Init();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Returns the IDs of visible games in the order GetAllItems gives them.
        /// </summary>
        public List<string> GetVisibleGameIDs()
        {
            List<string> gameIDs = new List<string>();

            List<GameData> gameData = GetVisibleGames();
            foreach( GameData game in gameData )
            {
                if( game.m_visible )
                {
                    gameIDs.Add(game.m_id);
                }
            }

            return gameIDs;
        }

        public List<GameData> GetVisibleGames()
        {
            List<GameData> visibleGames = GetAllItems().FindAll(
                (gameData) =>
                {
                    bool visible = gameData.m_visible == true;
                    return visible;
                } );

            return visibleGames;
        }

        /// <summary>
        /// GameData only sets m_crossPromo on visible entries, so this result is always a subset of
        /// GetVisibleGames.
        /// </summary>
        public List<GameData> GetCrossPromoGames()
        {
            List<GameData> visibleGames = GetAllItems().FindAll(
                (gameData) =>
                {
                    bool crossPromo = gameData.m_crossPromo == true;
                    return crossPromo;
                } );

            return visibleGames;
        }

        #endregion
    }
}
