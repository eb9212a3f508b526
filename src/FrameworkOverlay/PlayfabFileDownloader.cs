/*
 * Downloads a JSON file attached to a PlayFab entity and returns it as a dictionary. DownloadData
 * stores the callbacks and asks the entity API for file metadata. OnGetFileMeta then picks the
 * first file, and GetActualFile fetches its URL through WebRequestService and parses the text. An
 * entity with no files returns an empty JsonDictionary as a success. API, request and parse
 * failures log a message and call the error callback. The callbacks are held in fields, so a
 * second DownloadData before the first finishes takes over the first one's results.
 */
using CoreFramework;
using CoreFramework.Json;
using PlayFab;
using PlayFab.EntityModels;
using System.Collections.Generic;
using UnityEngine;

namespace FrameworkOverlay
{
    public sealed class PlayfabFileDownloader
    {
        private EntityKey m_entityKey;
        /// <summary>
        /// Used only in the error log message; file selection does not depend on it.
        /// </summary>
        private string m_fileName = string.Empty;
        private System.Action<Dictionary<string, object>> m_downloadSuccessCallback;
        private System.Action m_downloadErrorCallback;

        private WebRequestService m_webRequestService;

        public PlayfabFileDownloader(string entityID, EntityTypes entityType, string filename = "")
        {
            m_webRequestService = GlobalDirector.Service<WebRequestService>();
            m_fileName = filename;
            m_entityKey = new EntityKey()
            {
                Id = entityID,
                Type = entityType
            };
        }

        public void DownloadData(System.Action<Dictionary<string, object>> callback, System.Action callbackError)
        {
            m_downloadSuccessCallback = callback;
            m_downloadErrorCallback = callbackError;
            // Without an entity key, the error callback runs at once.
            if (m_entityKey != null)
            {
                GetFilesRequest request = new GetFilesRequest()
                {
                    Entity = m_entityKey
                };

                PlayFabEntityAPI.GetFiles(request, OnGetFileMeta,
                (error) =>
                {
                    Debug.LogError(error.ErrorMessage);
                    m_downloadErrorCallback?.SafeInvoke();
                });
            }
            else
            {
                m_downloadErrorCallback?.SafeInvoke();
            }
        }

        private void OnGetFileMeta(GetFilesResponse result)
        {
            bool found = false;
            // Only the first metadata entry is fetched; the loop exits after it.
            foreach (KeyValuePair<string, GetFileMetadata> metaData in result.Metadata)
            {
                found = true;
                GetActualFile(metaData.Value);
                break;
            }

            if (found == false)
            {
                // An empty player data returns a null value instead of an empty file, so return empty instead
                m_downloadSuccessCallback?.SafeInvoke(new JsonDictionary());
            }
        }

        private void GetActualFile(GetFileMetadata fileData)
        {
            // The checksum is passed with its double quotes removed.
            m_webRequestService.RequestText(fileData.DownloadUrl, fileData.Checksum.Replace("\"", string.Empty),
            (stringData) =>
            {
                // A parse failure reports through the error callback instead of throwing out of
                // the request callback.
                try
                {
                    Dictionary<string, object> body = JsonWrapper.AsDictionary(JsonWrapper.Deserialize(stringData), true);
                    m_downloadSuccessCallback?.SafeInvoke(body);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    m_downloadErrorCallback?.SafeInvoke();
                }
            },
            () =>
            {
                Debug.LogError("GetActualFile - RequestText didn't work - " + m_fileName);
                m_downloadErrorCallback?.SafeInvoke();
            });
        }
    }
}
