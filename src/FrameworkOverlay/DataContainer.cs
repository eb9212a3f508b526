/*
 * Keeps a local cache of a player's key/value data and syncs it with a server through delegates
 * supplied by the owner. Edits enter through AddPendingUpdates, are merged into the cache and into
 * a set of unconfirmed server updates, and Update, called repeatedly, uploads them. An upload
 * first retrieves the server copy, overlays the unconfirmed updates on it and only uploads when
 * the result differs. A separate download path refreshes the whole cache while m_cacheDirty is
 * set, waiting at least k_tryInterval after a failure. m_updatingData and m_cachingData keep one
 * request of each kind in flight, and the result events are one-shot.
 */
using CoreFramework;
using CoreFramework.Json;
using System;
using System.Collections.Generic;

namespace FrameworkOverlay
{
    public sealed class DataContainer
    {
        /// <summary>
        /// Minimum wait after a failed download. TriggerError stamps m_lastTry with the current
        /// time, and CacheData resets it to MinValue so the next download is not delayed.
        /// </summary>
        private readonly TimeSpan k_tryInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Local view of the player's data: the last server copy with local edits overlaid.
        /// </summary>
        public Dictionary<string, object> m_cachedData = new Dictionary<string, object>();
        /// <summary>
        /// Edits not yet merged. RequestServerUpdate moves them into the cache and into
        /// m_serverUpdates, then empties this dictionary.
        /// </summary>
        public Dictionary<string, object> m_pendingUpdates = new Dictionary<string, object>();
        /// <summary>
        /// Edits merged locally but not confirmed by an upload. They are cleared only when
        /// OnDataUploaded reports success, so after a failed upload a later Update retries them.
        /// </summary>
        public Dictionary<string, object> m_serverUpdates = new Dictionary<string, object>();

        /// <summary>
        /// True from the start of UpdateData until OnDataUploaded. It blocks new uploads, downloads
        /// and the immediate merge in AddPendingUpdates.
        /// </summary>
        public bool m_updatingData = false;
        public bool m_cachingData = false;
        /// <summary>
        /// Only cleared in this class; Update keeps trying to download while it is true.
        /// </summary>
        public bool m_cacheDirty = false;
        public bool m_requestedData = false;

        public DateTime m_lastTry = DateTime.MinValue;

        public string m_playerID = string.Empty;
        public string m_fileName = string.Empty;

        /// <summary>
        /// Owner-supplied hooks, each skipped when null. RetrieveData takes the player ID plus
        /// success and error callbacks, and UploadData takes a callback that receives the upload
        /// result.
        /// </summary>
        public Action<Action<bool>> UploadData;
        public Action<string, Action<Dictionary<string, object>>, Action> RetrieveData;
        public Action SaveData;

        /// <summary>
        /// One-shot listeners: each event is set to null after it fires, and a success or error
        /// result also discards the handlers of the other outcome.
        /// </summary>
        public event Action<bool> OnDataUpdated;
        public event Action<Dictionary<string, object>> OnDataUpdatedSuccess;
        public event Action OnDataUpdatedError;

        /// <summary>
        /// Polled every frame. At most one of upload or download starts per call, a merge of
        /// pending edits blocks the download for that frame, and no download starts while an upload
        /// is in flight, so the cache keeps the edits not yet confirmed.
        /// </summary>
        public void Update()
        {
            bool updated = false;

            // Upload
            if (UploadData != null && m_pendingUpdates.Count > 0 && m_updatingData == false)
            {
                // Marks this call as busy, so the download below waits for a later call, after the
                // merged edits are in m_serverUpdates.
                updated = true;
                RequestServerUpdate();
            } 
            else if (UploadData != null && m_serverUpdates.Count > 0 && m_updatingData == false)
            {
                // Only reached when nothing is pending, so an upload starts from already merged
                // edits.
                UpdateData();
            }

            // Download
            if (updated == false && m_playerID != null &&
                m_cacheDirty == true && m_cachingData == false && m_updatingData == false &&
                m_lastTry + k_tryInterval < DateTime.Now)
            {
                // Set before the call so later Update calls skip this block while the request is
                // out. After an error, m_lastTry holds the failure time and the condition stays
                // false until more than one second has passed.
                m_cachingData = true;
                RetrieveData?.SafeInvoke(m_playerID,
                    (dictionary) =>
                    {
                        // Cleared before the result is handled, so a handler run from
                        // TriggerSuccess can start the next download.
                        m_cachingData = false;
                        CacheData(dictionary);
                        SaveData?.SafeInvoke();
                    },
                    () =>
                    {
                        m_cachingData = false;
                        TriggerError();
                    });
            }
        }

        public void AddPendingUpdates(string key, Dictionary<string, object> value)
        {
            // A later value under the same key replaces the one still pending.
            m_pendingUpdates.AddOrUpdate(key, value);

            // While an upload runs, the edit stays pending. The upload's retrieve callback or a
            // later Update merges it.
            if (m_updatingData == false)
            {
                RequestServerUpdate();
            }
        }

        public void Validate()
        {
            // Recreates the cache and server update dictionaries when they are null.
            if (m_cachedData == null)
            {
                m_cachedData = new Dictionary<string, object>();
            }

            if (m_serverUpdates == null)
            {
                m_serverUpdates = new Dictionary<string, object>();
            }
        }

        public void CacheData(Dictionary<string, object> dictionary)
        {
            // Copies the dictionary so later cache edits don't change the caller's instance.
            m_cachedData = new Dictionary<string, object>(dictionary);
            m_lastTry = DateTime.MinValue;
            TriggerSuccess();
        }

        public void TriggerSuccess()
        {
            m_cacheDirty = false;
            m_requestedData = false;

            // The error handlers are dropped because this request succeeded.
            OnDataUpdatedError = null;
            if (OnDataUpdatedSuccess != null)
            {
                // Takes the current handlers and clears the event before calling them, so a
                // handler that subscribes again is kept for the next result instead of being
                // wiped.
                Action<Dictionary<string, object>> action = OnDataUpdatedSuccess.Invoke;
                OnDataUpdatedSuccess = null;
                action(m_cachedData);
            }
        }

        public void TriggerError()
        {
            m_requestedData = false;
            m_lastTry = DateTime.Now;

            OnDataUpdatedSuccess = null;
            if (OnDataUpdatedError != null)
            {
                Action action = OnDataUpdatedError.Invoke;
                OnDataUpdatedError = null;
                action();
            }
        }

        public void Clear()
        {
            m_cachedData.Clear();
            m_pendingUpdates.Clear();
            m_serverUpdates.Clear();
            m_lastTry = DateTime.MinValue;
            m_cacheDirty = false;
            m_cachingData = false;
            m_updatingData = false;
            m_requestedData = false;
            m_playerID = string.Empty;
            OnDataUpdatedSuccess = null;
            OnDataUpdatedError = null;
        }

        void RequestServerUpdate()
        {
            // Applies the edits locally first so the cache shows them at once, then queues them
            // for upload.
            m_cachedData.AddOrUpdate(m_pendingUpdates);
            m_serverUpdates.AddOrUpdate(m_pendingUpdates);
            m_pendingUpdates.Clear();
            SaveData?.SafeInvoke();
        }

        void UpdateData()
        {
            // Set before the retrieve, so Update starts neither another upload nor a download
            // until OnDataUploaded clears it.
            m_updatingData = true;
            RetrieveData?.SafeInvoke(
                m_playerID,
                (dictionary) =>
                {
                    // Merges edits that arrived while the retrieve was running, so they become
                    // part of this upload.
                    RequestServerUpdate();

                    // Newest data
                    m_cachedData = new Dictionary<string, object>(dictionary);
                    // Overlays the unconfirmed edits on the fresh server copy. Example: server
                    // {a:0,b:2} with m_serverUpdates {a:1} gives {a:1,b:2}; its JSON differs from
                    // the server's, so it is uploaded.
                    m_cachedData.AddOrUpdate(m_serverUpdates);

                    string cachedDataString = JsonWrapper.Serialize(m_cachedData);
                    string pendingUpdateString = JsonWrapper.Serialize(dictionary);

                    // Equal strings mean the server already holds every edit, so the upload is
                    // skipped and counted as success.
                    if (cachedDataString != pendingUpdateString)
                    {
                        UploadData?.SafeInvoke(
                            (success) =>
                            {
                                OnDataUploaded(success, true);
                            });
                    }
                    else
                    {
                        OnDataUploaded(true, true);
                    }
                },
                () =>
                {
                    // A failed retrieve keeps m_serverUpdates, so the next Update tries again.
                    OnDataUploaded(false, false);
                });
        }

        private void OnDataUploaded(bool success, bool clearUpdates)
        {
            // Cleared first so the next Update can start another upload.
            m_updatingData = false;
            if (success == true)
            {
                m_serverUpdates.Clear();
                SaveData?.SafeInvoke();
            }
            OnDataUpdated?.SafeInvoke(success);
            OnDataUpdated = null;
        }
    }
}
