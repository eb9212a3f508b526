/*
 * Renders one game entry: its name, picture, language badge and, optionally, a trophy count. It is
 * filled either directly from a GameData, or from a GameDetailData whose game ID is looked up in
 * the games loader once the loader's data-loaded trigger fires. Services are fetched lazily by the
 * parameterless Initialise, which both other overloads call first.
 */
using System;
using CoreFramework;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    public class GameItem : MonoBehaviour
    {
        // Events
        public event    Action<GameData>    OnSelected;

        // Serialized fields 
        [SerializeField] private TextMeshProUGUI    m_name;
        [SerializeField] private ImageDownloadComponent   m_picture;
        [SerializeField] private Button             m_button;
        [SerializeField] private TextMeshProUGUI    m_score;
        [SerializeField] private Image              m_languageImage;
        [SerializeField] private SpriteAtlas        m_spriteAtlas;

        private GameDataLoader          m_gameDataLoader;
        private LocalisationService     m_localisationService;
        private GameData                m_gameData;
        private GameDetailData          m_gameDetail;
        /// <summary>
        /// Guards the one-time service lookup in Initialise().
        /// </summary>
        private bool                    m_initialised = false;

        #region Public Methods

        public void Initialise( GameData gameData )
        {
            Initialise();
            
            // Update the GUI elements
            m_gameData = gameData;
            m_name.SafeText( gameData.m_name );
            if( m_picture != null )
            {
                m_picture.Initialise( m_gameData.m_pictureID );
            }

            // Update the language image
            if( m_languageImage != null )
            {
                // The badge is hidden for the default language. Otherwise it shows the current
                // language's sprite if the game lists that language, and the default language's
                // sprite if not. For example, French on a game supporting English and French picks
                // the sprite named "French".
                if( m_localisationService.m_language == LocalisationService.k_defaultLanguage )
                {
                    m_languageImage.gameObject.SetActive(false);
                }
                else
                {
                    string langageSprite = LocalisationService.k_defaultLanguage.ToString();

                    m_languageImage.gameObject.SetActive(true);
                    if( m_gameData.m_supportedLanguages.Contains(m_localisationService.m_language) )
                    {
                        langageSprite = m_localisationService.m_language.ToString();
                    }

                    m_languageImage.sprite = m_spriteAtlas.GetSprite(langageSprite);
                }
            }
        }

        public void Initialise( GameDetailData gameDetail )
        {
            Initialise();

            m_gameDetail = gameDetail;
            // The lookup and the score text happen in OnDataLoaded, through the loader's trigger,
            // because the GameData for this ID comes from the loader.
            m_gameDataLoader.OnDataLoaded.CallWhenTriggered(OnDataLoaded);
        }

        /// <summary>
        /// SetButtonActive changes whether the button can be clicked, while SetButtonVisible hides
        /// the button object. Both do nothing when no button is assigned.
        /// </summary>
        public void SetButtonActive(bool active)
        {
            if (m_button != null)
            {
                m_button.interactable = active;
            }
        }

        public void SetButtonVisible( bool visible )
        {
            if ((m_button != null))
            {
                m_button.gameObject.SetActive(visible);
            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Passes the GameData last shown, which is null until an Initialise overload has set one.
        /// </summary>
        public void OnPressed()
        {
            OnSelected.SafeInvoke(m_gameData);
        }

        #endregion

        #region Private Methods

        public void Initialise()
        {
            if (!m_initialised)
            {
                m_gameDataLoader          = GlobalDirector.Service<MetadataService>().GetLoader<GameData>()       as GameDataLoader;
                m_localisationService     = GlobalDirector.Service<LocalisationService>();
                m_initialised = true;
            }
        }

        private void OnDataLoaded()
        {
            GameData gameData = m_gameDataLoader.GetItem(m_gameDetail.m_gameID);
            // An unknown game ID leaves the item unfilled and the score text untouched.
            if (gameData != null)
            {
                Initialise(gameData);

                string format = m_localisationService.GetFrameworkText("TrophiesAmount") ;
                // The localised TrophiesAmount text is used as a format string, with the score as
                // {0}.
                m_score.SafeText(string.Format(format, m_gameDetail.m_score )) ;
            }
        }

        #endregion
    }
}
