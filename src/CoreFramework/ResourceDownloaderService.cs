using System;
using System.Collections.Generic;
using CoreFramework.Json;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Resources the game downloads by ID, once the master manifest is fetched after connecting.
    /// This build has no content server: the manifest is the Resources folder, where a resource is
    /// the file at its ID. A resource that is not there answers null, and callers keep their
    /// bundled data.
    /// </summary>
    public sealed class ResourceDownloaderService : Service
    {
        public event Action OnMasterManifestUpdated;

        private bool m_manifestDownloaded;

        public override void OnCompleteInitialisation()
        {
            GlobalDirector.Service<ConnectionService>().CallWhenConnected(() =>
            {
                m_manifestDownloaded = true;
                OnMasterManifestUpdated.SafeInvoke();
            });
        }

        public bool IsManifestDownloaded()
        {
            return m_manifestDownloaded;
        }

        public bool HasResourceID(string resourceID)
        {
            return Load(resourceID) != null;
        }

        public void RequestJsonDictionary(string resourceID, Action<Dictionary<string, object>> callback)
        {
            TextAsset resource = Load(resourceID);

            callback.SafeInvoke(resource != null ? JsonWrapper.AsDictionary(JsonWrapper.Deserialize(resource.text), true) : null);
        }

        private static TextAsset Load(string resourceID)
        {
            return Resources.Load<TextAsset>(System.IO.Path.ChangeExtension(resourceID, null));
        }
    }
}
