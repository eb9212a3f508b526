/*
 * Rebuilds one ProfileItem per friend under a holder on each refresh and forwards each card's
 * selection as OnFriendSelected, with a text line shown only for an empty list.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using TMPro;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// A card for each friend, or a line saying there are none.
    /// </summary>
    public sealed class FriendsPageView : PageView
    {
        public event Action<ProfileData> OnFriendSelected;

        private Transform m_friendsHolder;
        private TextMeshProUGUI m_noFriends;

        public void RefreshFriends(List<ProfileData> friends, string gameID)
        {
            // Clearing first stops a refresh from adding cards beside the old ones.
            Clear(m_friendsHolder);
            foreach (ProfileData friend in friends)
            {
                ProfileItem item = AddPart<ProfileItem>(m_friendsHolder, friend.m_playfabID);
                item.Initialise(friend, gameID, false);
                item.OnSelected += (profile) => OnFriendSelected.SafeInvoke(profile);
            }

            // An empty string hides the line whenever there is at least one friend.
            m_noFriends.text = friends.Count == 0 ? "No friends yet" : string.Empty;
        }

        private void Awake()
        {
            m_friendsHolder = AddObject(transform, "FriendList").transform;
            m_noFriends = AddPart<TextMeshProUGUI>(transform, "NoFriends");
        }
    }
}
