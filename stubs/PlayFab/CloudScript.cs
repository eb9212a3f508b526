// Stands in for the title's CloudScript on the PlayFab server (ExecuteCloudScript): one handler per
// function name the game sends, each doing the least that lets both players of a match go on.
//
// Matches live in shared groups, one per player: "<PlayFabId>_<TitleId>_active_mp_games_v2". Each
// holds a record per player of each of that player's matches under "<roomId>_<PlayFabId>" (roomId =
// "<ownerId>-NNNN-<seed>"), a JSON object of strings (timestamp an int) as photonRoom.MPGameData
// reads it: {"v":"3","tb1".."tb3","lb1".."lb3" ("-1" = round not played),"isChallenge",
// "playerName","pic","challengeDeclined","otherPlayerForfeited","facebookID","timestamp"}.
//
// The game's parameter classes have lost their property names, so parameters are read by position
// (JSON property order).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
    public static partial class PlayFabClientAPI
    {
        static readonly Dictionary<string, Func<Backend, JToken[], object>> k_cloudScripts = new Dictionary<string, Func<Backend, JToken[], object>>
        {
            { "GetGameInformation", (b, a) => new { timestamp = Now() } },
            { "convertVirtualCurrency", (b, a) => throw new PlayFabException(PlayFabErrorCode.InsufficientFunds, "No validated purchase to convert") },
            { "DeleteMultiplayerGroup", (b, a) => { b.Groups.Remove(GroupId(s_playFabId)); return null; } },
            { "CreateRandomRoomData", CreateRandomRoomData },
            { "joinMpGame", JoinMpGame },
            { "CreateChallenge", CreateChallenge },
            { "playerWonRound", (b, a) => PostRound(b, (string)a[0], (int)a[1], (int)a[2], a[3].ToString(), (int)a[4], (string)a[5]) },
            { "playerLostRound", (b, a) => PostRound(b, (string)a[0], (int)a[1], (int)a[2], null, (int)a[3], (string)a[4]) },
            { "deleteGame", DeleteGame },
            { "forfeitGame", (b, a) => LeaveGame(b, (string)a[0], (string)a[1], "otherPlayerForfeited") },
            { "declineGame", (b, a) => LeaveGame(b, (string)a[0], (string)a[1], "challengeDeclined") },
        };

        static ExecuteCloudScriptResult RunCloudScript(Backend backend, ExecuteCloudScriptRequest request)
        {
            Me(backend);
            ExecuteCloudScriptResult result = new ExecuteCloudScriptResult { Logs = new List<LogStatement>() };
            if (!k_cloudScripts.TryGetValue(request.FunctionName ?? string.Empty, out Func<Backend, JToken[], object> handler))
            {
                result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
                return result;
            }
            JToken[] args = request.FunctionParameter == null ? new JToken[0]
                : JObject.FromObject(request.FunctionParameter).Properties().Select(p => p.Value).ToArray();
            object value = handler(backend, args);
            result.FunctionResult = value == null ? null : JObject.FromObject(value).ToObject<Dictionary<string, object>>();
            return result;
        }

        /// <summary>(gameId, name, pic, facebookID): the owner's record in the owner's group.</summary>
        static object CreateRandomRoomData(Backend backend, JToken[] a)
        {
            string gameId = (string)a[0];
            backend.Group(GroupId(s_playFabId))[gameId + "_" + s_playFabId] = Record((string)a[1], a[2].ToString(), (string)a[3], "0");
            return null;
        }

        /// <summary>
        /// (gameId, ownerId, userName, pic, facebookID): the joiner's record in both groups and the
        /// owner's record copied into the joiner's; "game deleted" once the owner's record is gone.
        /// </summary>
        static object JoinMpGame(Backend backend, JToken[] a)
        {
            string gameId = (string)a[0], owner = (string)a[1];
            if (!backend.Group(GroupId(owner)).TryGetValue(gameId + "_" + owner, out string ownerRecord))
            {
                return new { error = "game deleted" };
            }
            string mine = Record((string)a[2], a[3].ToString(), (string)a[4], "0");
            backend.Group(GroupId(owner))[gameId + "_" + s_playFabId] = mine;
            backend.Group(GroupId(s_playFabId))[gameId + "_" + s_playFabId] = mine;
            backend.Group(GroupId(s_playFabId))[gameId + "_" + owner] = ownerRecord;
            return new { };
        }

        /// <summary>
        /// (roomName, friendId, myName, myPic, friendName, timeBonus, livesBonus): in both groups, my
        /// record with round 1 played and the friend's with none.
        /// </summary>
        static object CreateChallenge(Backend backend, JToken[] a)
        {
            string room = (string)a[0], friend = (string)a[1];
            JObject mine = JObject.Parse(Record((string)a[2], a[3].ToString(), string.Empty, "1"));
            mine["tb1"] = a[5].ToString();
            mine["lb1"] = a[6].ToString();
            string theirs = Record((string)a[4], null, string.Empty, "1");
            foreach (string player in new[] { s_playFabId, friend })
            {
                backend.Group(GroupId(player))[room + "_" + s_playFabId] = mine.ToString(Formatting.None);
                backend.Group(GroupId(player))[room + "_" + friend] = theirs;
            }
            return null;
        }

        /// <summary>
        /// Sets round roundNumber's bonuses (and picture) on my record in my group and the
        /// opponent's, stamped with the time: the opponent's 24-hour turn runs from it.
        /// </summary>
        static object PostRound(Backend backend, string dataKey, int timeBonus, int livesBonus, string pic, int roundNumber, string otherPlayerId)
        {
            Dictionary<string, string> mine = backend.Group(GroupId(s_playFabId));
            mine.TryGetValue(dataKey, out string fallback);
            foreach (string player in string.IsNullOrEmpty(otherPlayerId) ? new[] { s_playFabId } : new[] { s_playFabId, otherPlayerId })
            {
                Dictionary<string, string> group = backend.Group(GroupId(player));
                group.TryGetValue(dataKey, out string text);
                JObject record = JObject.Parse(text ?? fallback ?? Record(null, pic, string.Empty, "0"));
                record["tb" + (roundNumber + 1)] = timeBonus.ToString();
                record["lb" + (roundNumber + 1)] = livesBonus.ToString();
                record["timestamp"] = Now();
                if (pic != null)
                {
                    record["pic"] = pic;
                }
                group[dataKey] = record.ToString(Formatting.None);
            }
            return null;
        }

        /// <summary>(key1, key2): both records gone from my group.</summary>
        static object DeleteGame(Backend backend, JToken[] a)
        {
            Dictionary<string, string> mine = backend.Group(GroupId(s_playFabId));
            mine.Remove((string)a[0]);
            mine.Remove((string)a[1]);
            return null;
        }

        /// <summary>
        /// (roomId, otherPlayerId): the match gone from my group, and the flag set on my record in
        /// the other player's group.
        /// </summary>
        static object LeaveGame(Backend backend, string roomId, string otherPlayerId, string flag)
        {
            Dictionary<string, string> mine = backend.Group(GroupId(s_playFabId));
            foreach (string key in mine.Keys.Where(k => k.StartsWith(roomId + "_", StringComparison.Ordinal)).ToList())
            {
                mine.Remove(key);
            }
            if (!string.IsNullOrEmpty(otherPlayerId) && backend.Group(GroupId(otherPlayerId)).TryGetValue(roomId + "_" + s_playFabId, out string text))
            {
                JObject record = JObject.Parse(text);
                record[flag] = "1";
                backend.Group(GroupId(otherPlayerId))[roomId + "_" + s_playFabId] = record.ToString(Formatting.None);
            }
            return null;
        }

        static string Record(string playerName, string pic, string facebookId, string isChallenge)
        {
            return new JObject
            {
                ["v"] = "3",
                ["tb1"] = "-1", ["tb2"] = "-1", ["tb3"] = "-1",
                ["lb1"] = "-1", ["lb2"] = "-1", ["lb3"] = "-1",
                ["isChallenge"] = isChallenge,
                ["playerName"] = playerName,
                ["pic"] = pic,
                ["challengeDeclined"] = "0",
                ["otherPlayerForfeited"] = "0",
                ["facebookID"] = facebookId ?? string.Empty,
                ["timestamp"] = Now(),
            }.ToString(Formatting.None);
        }

        static string GroupId(string playFabId)
        {
            return playFabId + "_" + PlayFabSettings.TitleId + "_active_mp_games_v2";
        }

        static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
