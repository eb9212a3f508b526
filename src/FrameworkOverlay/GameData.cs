/*
 * Holds one game's catalogue entry, filled from a JSON dictionary by Deserialize and read by the
 * games list, the detail page and game items. Deserialize reads the plain string fields with
 * defaults. It then works out store visibility, supported languages and cross-promotion by
 * comparing the entry's hide lists with the device's store and the running game's ID from
 * GameSettings. m_id is not read from the JSON, so it must already be set when Deserialize runs
 * for the description default to use it.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using CoreFramework.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FrameworkOverlay
{
    /// <summary>
    /// Represents the data for a game, used to display inside the Game detail page
    /// </summary>
    public sealed class GameData : IMetaDataSerializable
    {

        #region Constants

        /// <summary>
        /// Fallback description key built from m_id. An entry with ID "Puzzle" and no Description
        /// field gets "Puzzle_Description", which the detail page then localises.
        /// </summary>
        private const string k_descriptionFormat = "{0}_Description";

        // The list of keys to extract from the json file
        private const string k_keyName             = "Name";
        private const string k_keyPictureID        = "PictureID";
        private const string k_keyDescription      = "Description";
        private const string k_keyURLGoogle        = "URLGoogle";
        private const string k_keyURLApple         = "URLApple";
        private const string k_keyURLAmazon        = "URLAmazon";
        private const string k_keyLanguages        = "Languages";
        private const string k_keyHideFrom         = "HideFrom";
        private const string k_keyHideCrossPromo   = "HideCrossPromo";

        #endregion


        #region Public Properties

        public string m_id { get; set; }
        public string m_name { get; private set; }
        public string m_pictureID { get; private set; }
        public string m_description { get; private set; }
        public string m_urlGoogle { get; private set; }
        public string m_urlApple { get; private set; }
        public string m_urlAmazon { get; private set; }
        public List<SystemLanguage> m_supportedLanguages { get; private set; }
        /// <summary>
        /// False when the entry's HideFrom list names this device's store key or the running game's
        /// ID.
        /// </summary>
        public bool m_visible { get; private set; }
        public bool m_crossPromo { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Serializes the object into a json string
        /// </summary>
        public object Serialize()
        {
            return null;
        }

        public void Deserialize(object data)
        {
            Dictionary<string, object> jsonData = JsonWrapper.AsDictionary(data);

            // Parse all the data
            m_name         = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyName, string.Empty) );
            m_pictureID    = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyPictureID, string.Empty) );
            m_description  = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyDescription, string.Format(k_descriptionFormat, m_id ) ) );
            m_urlGoogle    = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyURLGoogle, string.Empty) );
            m_urlApple     = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyURLApple, string.Empty) );
            m_urlAmazon    = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyURLAmazon, string.Empty) );

            string gameID = GameSettings.Instance().m_gameID;
            m_visible = true;

            // Without a HideFrom key the game stays visible. With one, IsKindle picks which store
            // key to look for, and the running game's ID is checked as well. On a device where
            // IsKindle is false, HideFrom [current game ID] hides the entry even though the Google
            // store key is absent.
            if( jsonData.ContainsKey(k_keyHideFrom ) )
            {
                List<string> hideFrom = JsonWrapper.AsList<string>(JsonWrapper.GetValue(jsonData, k_keyHideFrom));

                if( DeviceUtils.IsKindle() )
                {
                    m_visible = !hideFrom.Contains( DeviceUtils.k_keyStoreAmazon );
                }
                else
                {
                    m_visible = !hideFrom.Contains( DeviceUtils.k_keyStoreGoogle );
                }

                m_visible &= !(hideFrom.Contains( gameID ) );
            }

            // English is always supported, even with no Languages key. Listed languages are
            // appended after it through AddUnique.
            m_supportedLanguages = new List<SystemLanguage>(){ SystemLanguage.English };
            if( jsonData.ContainsKey(k_keyLanguages ) )
            {
                List<SystemLanguage> languages = JsonWrapper.AsEnumList<SystemLanguage>(JsonWrapper.GetValue(jsonData, k_keyLanguages));
                foreach( SystemLanguage language in languages )
                {
                    m_supportedLanguages.AddUnique(language);
                }
            }

            // Cross-promotion starts from visibility, so a hidden game is never promoted.
            // HideCrossPromo is only read for visible games, and it turns promotion off when it
            // lists the running game's ID.
            m_crossPromo = m_visible;
            if( m_crossPromo && jsonData.ContainsKey(k_keyHideCrossPromo ) )
            {
                List<string> hideCrossPromo = JsonWrapper.AsList<string>(JsonWrapper.GetValue(jsonData, k_keyHideCrossPromo));
                m_crossPromo = !(hideCrossPromo.Contains( gameID ) );
            }
        }

        #endregion
    }
}
