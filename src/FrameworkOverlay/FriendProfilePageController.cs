/*
 * Takes a ProfileData as page data and, on refresh, gives the view the friend's profile and one
 * row per game, named from the GameData loader. The challenge handler is attached once at
 * initialisation and reads m_profile when pressed, so it uses whichever profile was set last.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// Shows the friend given as the page data, with their score in each game they have. A
    /// challenge is handed to the game through the MultiplayerService, and the overlay closes.
    /// </summary>
    public sealed class FriendProfilePageController : PageController
    {
        private FriendProfilePageView m_friendProfilePageView;
        private ProfileData m_profile;

        public FriendProfilePageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_friendProfilePageView = pageView as FriendProfilePageView;
        }

        public override void SetPageData(object data)
        {
            // Any other data is logged and ignored, keeping the profile set before, if any.
            if (data is ProfileData)
            {
                m_profile = data as ProfileData;
            }
            else
            {
                Debug.LogError("The data passed should be ProfileData.");
            }
        }

        protected override void InitialiseInternal(Action callback)
        {
            m_friendProfilePageView.OnChallengePressed += () =>
            {
                GlobalDirector.Service<MultiplayerService>().ChallengeFriend(m_profile.m_playfabID);
                // The challenge is handed over before the overlay closes.
                m_overlayDirector.Close();
            };

            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            GameDataLoader gameLoader = GlobalDirector.Service<MetadataService>().GetLoader<GameData>() as GameDataLoader;
            List<string> games = new List<string>();
            foreach (GameDetailData detail in m_profile.m_gamesDetail)
            {
                GameData game = gameLoader.GetItem(detail.m_gameID);
                // A game the loader does not know shows its ID: ID g1 with score 40 reads g1: 40.
                games.Add((game != null ? game.m_name : detail.m_gameID) + ": " + detail.m_score);
            }

            m_friendProfilePageView.ShowProfile(m_profile, games);
            callback.SafeInvoke();
        }
    }
}
