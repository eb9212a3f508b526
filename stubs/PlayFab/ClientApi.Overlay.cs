// Stands in for the PlayFab SDK's client API (PlayFabClientAPI): the calls the framework overlay's
// services make, on the same back end — publisher data read back, and player statistics with
// their leaderboards.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab.ClientModels
{
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    public class GetLeaderboardRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId, DisplayName; public int StatValue, Position; }
}

namespace PlayFab.Internal
{
    internal sealed partial class Account
    {
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
    }
}

namespace PlayFab
{
    public static partial class PlayFabClientAPI
    {
        /// <summary>Another player's publisher data answers only its public records.</summary>
        public static void GetUserPublisherData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
            => Call(resultCallback, errorCallback, b => Read(b, request, account => account.PublisherData));

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Account me = Me(b);
                foreach (StatisticUpdate update in request.Statistics ?? new List<StatisticUpdate>())
                {
                    // Every update overwrites the stored value and is always accepted. Real
                    // PlayFab applies the statistic's aggregation method and refuses client
                    // updates unless the title allows them.
                    me.Statistics[update.StatisticName] = update.Value;
                }
                return new UpdatePlayerStatisticsResult();
            });
        }

        /// <summary>The players with the statistic, highest first.</summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, b =>
            {
                Me(b);
                return new GetLeaderboardResult
                {
                    Leaderboard = b.Accounts.Where(p => p.Value.Statistics.ContainsKey(request.StatisticName))
                        .OrderByDescending(p => p.Value.Statistics[request.StatisticName])
                        .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.Key, DisplayName = p.Value.DisplayName, StatValue = p.Value.Statistics[request.StatisticName], Position = i })
                        .Take(request.MaxResultsCount ?? 10).ToList()
                };
            });
        }
    }
}
