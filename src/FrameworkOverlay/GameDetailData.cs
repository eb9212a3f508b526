/*
 * Holds a player's progress in one game, its play time and unlocked achievement IDs, and converts
 * it to and from a JSON dictionary. The score is not stored; Deserialize derives it from the
 * number of achievements.
 */
using System.Collections.Generic;
using CoreFramework.Json;

namespace FrameworkOverlay
{
    /// <summary>
    /// Represents the data for a game detail
    /// </summary>
    public sealed class GameDetailData : ISerializable
    {
        /// <summary>
        /// Not part of the serialized data. The game detail view compares it with GameData.m_id to
        /// decide which games a friend has played.
        /// </summary>
        public string m_gameID = "";  

        // The list of keys to extract from the json file
        private const string k_keyPlaytime = "Playtime";
        private const string k_keyAchievements = "Achievements";

        #region Public Properties

        public string m_playTime { get; private set; }
        public List<int> m_achievementsUnlocked { get; private set; }
        public int m_score { get; private set; }

        #endregion

        #region Constructors

        public GameDetailData()
        {
            m_playTime = string.Empty;
            m_achievementsUnlocked  = new List<int>();
            m_score = 0;
        }

        #endregion

        #region Public Methods

        public object Serialize()
        {
            JsonDictionary jsonData = new JsonDictionary
            {
                { k_keyPlaytime, m_playTime },
                { k_keyAchievements, JsonWrapper.SerializeListOfTypes<int>(m_achievementsUnlocked)},
            };

            return jsonData;
        }

        public void Deserialize(object data)
        {
            Dictionary<string, object> jsonData = JsonWrapper.AsDictionary(data);

            Deserialize(jsonData);
        }

        public void Deserialize(Dictionary<string, object> jsonData)
        {
            // Parse all the data
            m_playTime              = JsonWrapper.AsString(jsonData.GetValueOrDefault(k_keyPlaytime, string.Empty) );
            // Without an Achievements key, the list and score keep their previous values, which
            // after construction are an empty list and 0. With [3, 7, 12] the score becomes 3.
            if( jsonData.ContainsKey(k_keyAchievements) )
            {
                m_achievementsUnlocked  = JsonWrapper.AsList<int>(jsonData[k_keyAchievements] );
                m_score = m_achievementsUnlocked.Count;
            }
        }

        #endregion
    }
}
