using System;
using System.Collections.Generic;
using CoreFramework;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace FrameworkOverlay
{
    /// <summary>
    /// Scores on the leaderboards, kept as PlayFab player statistics named by the leaderboard IDs.
    /// </summary>
    public sealed class LeaderboardService : Service
    {
        private const int k_maxEntries = 10;

        public void SetNewScore(string leaderboardID, int score)
        {
            UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest()
            {
                Statistics = new List<StatisticUpdate>() { new StatisticUpdate() { StatisticName = leaderboardID, Value = score } }
            };

            PlayFabClientAPI.UpdatePlayerStatistics(request, (result) => { },
                (error) => Debug.LogWarning("Score not sent: " + error.ErrorMessage));
        }

        /// <summary>
        /// The top entries; empty when the leaderboard cannot be read.
        /// </summary>
        public void RetrieveLeaderboard(string leaderboardID, Action<List<PlayerLeaderboardEntry>> callback)
        {
            GetLeaderboardRequest request = new GetLeaderboardRequest() { StatisticName = leaderboardID, MaxResultsCount = k_maxEntries };

            PlayFabClientAPI.GetLeaderboard(request, (result) => callback.SafeInvoke(result.Leaderboard),
                (error) => callback.SafeInvoke(new List<PlayerLeaderboardEntry>()));
        }
    }
}
