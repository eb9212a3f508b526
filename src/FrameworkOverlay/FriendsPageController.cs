/*
 * Fetches the friend list from the FriendsService on each refresh and lists it for the current
 * game; a selected friend's ProfileData becomes the page data of the FriendProfile page.
 */
using System;
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Lists the player's friends; choosing one opens their profile.
    /// </summary>
    public sealed class FriendsPageController : PageController
    {
        private FriendsPageView m_friendsPageView;

        public FriendsPageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_friendsPageView = pageView as FriendsPageView;
        }

        protected override void InitialiseInternal(Action callback)
        {
            // Subscribed once, at initialisation, so refreshes do not add handlers.
            m_friendsPageView.OnFriendSelected += (profile) => m_overlayDirector.RequestPageChange(PageType.FriendProfile, profile);

            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            // Pending requests are not shown, and the refresh finishes only when the friend list
            // arrives.
            GlobalDirector.Service<FriendsService>().RetrieveFriendsProfile((List<ProfileData> friends, List<ProfileData> requests) =>
            {
                m_friendsPageView.RefreshFriends(friends, GameSettings.Instance().m_gameID);
                callback.SafeInvoke();
            });
        }
    }
}
