using System.Collections.Generic;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// A player's profile: the local player's from the ProfileService, a friend's from the
    /// FriendsService. m_gamesDetail holds one entry per game of the publisher the player has.
    /// </summary>
    public class ProfileData
    {
        private const string k_noName = "Player";

        public string m_playfabID = string.Empty;
        public string m_displayName = string.Empty;
        public string m_pictureID = string.Empty;
        public Sprite m_facebookPicture;
        public List<GameDetailData> m_gamesDetail = new List<GameDetailData>();

        /// <summary>
        /// The name to show: a player who has not chosen one is shown as "Player".
        /// </summary>
        public string GetDisplayName()
        {
            return string.IsNullOrEmpty(m_displayName) ? k_noName : m_displayName;
        }

        public GameDetailData GetGameDetail(string gameID)
        {
            return m_gamesDetail.Find(detail => detail.m_gameID == gameID);
        }
    }
}
