/*
 * Reads the player's user data from PlayFab into a cache and writes single keys back as JSON;
 * publisher data is written straight through. A read answers from the cache unless
 * SetUserCacheDirty has been called since the last successful fetch, and the keyed read picks one
 * entry out of a full read. UpdateUserData changes the cache at once, so later reads see the new
 * entry without a fetch.
 */
using System;
using System.Collections.Generic;
using CoreFramework.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// The logged-in player's server data. User data is read once into a cache, and again only
    /// once the cache is marked dirty; its values are JSON, kept parsed. Global data is the
    /// player's data shared by every game of the publisher.
    /// </summary>
    public sealed class ServerDataService : Service
    {
        private Dictionary<string, object> m_userCache = new Dictionary<string, object>();
        /// <summary>
        /// Starts dirty so the first read always goes to the server.
        /// </summary>
        private bool m_userCacheDirty = true;

        public void SetUserCacheDirty()
        {
            m_userCacheDirty = true;
        }

        public void RetrievePlayerUserData(Action<Dictionary<string, object>> onSuccess, Action onError)
        {
            if (!m_userCacheDirty)
            {
                onSuccess.SafeInvoke(m_userCache);
                return;
            }

            // On failure the old cache and dirty flag are kept, so the next call fetches again.
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(),
                (result) =>
                {
                    m_userCache = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, UserDataRecord> record in result.Data ?? new Dictionary<string, UserDataRecord>())
                    {
                        // Where Deserialize gives null, the raw string is stored instead.
                        m_userCache[record.Key] = JsonWrapper.Deserialize(record.Value.Value) ?? record.Value.Value;
                    }

                    m_userCacheDirty = false;
                    onSuccess.SafeInvoke(m_userCache);
                },
                (error) =>
                {
                    Debug.LogError("User data not retrieved: " + error.ErrorMessage);
                    onError.SafeInvoke();
                });
        }

        /// <summary>
        /// The entry under the key, empty when the player has none.
        /// </summary>
        public void RetrievePlayerUserData(string key, Action<Dictionary<string, object>> onSuccess, Action onError)
        {
            RetrievePlayerUserData((data) => onSuccess.SafeInvoke(JsonWrapper.AsDictionary(JsonWrapper.GetValue(data, key))), onError);
        }

        public void UpdateUserData(string key, Dictionary<string, object> data)
        {
            // The cache is written before the request and kept even if the request fails, which is
            // only logged.
            m_userCache[key] = data;

            PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = Entry(key, data) },
                (result) => { },
                (error) => Debug.LogError("User data not updated: " + error.ErrorMessage));
        }

        public void UpdateGlobalData(string key, Dictionary<string, object> data, Action<bool> callback)
        {
            // Publisher data is not cached; the callback reports true or false for the request's
            // outcome.
            PlayFabClientAPI.UpdateUserPublisherData(new UpdateUserDataRequest { Data = Entry(key, data), Permission = UserDataPermission.Public },
                (result) => callback.SafeInvoke(true),
                (error) => callback.SafeInvoke(false));
        }

        private static Dictionary<string, string> Entry(string key, Dictionary<string, object> data)
        {
            // Each update sends one key whose value is the dictionary as a JSON string.
            return new Dictionary<string, string> { { key, JsonWrapper.Serialize(data) } };
        }
    }
}
