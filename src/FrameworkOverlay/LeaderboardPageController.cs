/*
 * Fills the leaderboard page with one text block for each leaderboard named in the game settings,
 * each block listing the top entries that the LeaderboardService returns.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using PlayFab.ClientModels;

namespace FrameworkOverlay
{
    /// <summary>
    /// Shows the top players of each leaderboard the settings name.
    /// </summary>
    public sealed class LeaderboardPageController : PageController
    {
        private LeaderboardPageView m_leaderboardPageView;

        public LeaderboardPageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_leaderboardPageView = pageView as LeaderboardPageView;
        }

        protected override void InitialiseInternal(Action callback)
        {
            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            m_leaderboardPageView.ClearLeaderboards();
            foreach (string leaderboardID in GameSettings.Instance().LeaderboardNames)
            {
                GlobalDirector.Service<LeaderboardService>().RetrieveLeaderboard(leaderboardID, (entries) =>
                {
                    // Positions count from zero, so an entry at Position 0 named Ann with 120
                    // becomes "1. Ann 120"; a player with no display name shows the PlayFab ID
                    // instead.
                    List<string> rows = entries.ConvertAll((entry) => (entry.Position + 1) + ". " + (entry.DisplayName ?? entry.PlayFabId) + " " + entry.StatValue);
                    m_leaderboardPageView.AddLeaderboard(leaderboardID, rows);
                });
            }

            // Called without waiting for the boards, which are added as their answers arrive, in
            // that order.
            callback.SafeInvoke();
        }
    }
}
