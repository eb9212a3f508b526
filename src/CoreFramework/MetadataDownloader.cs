using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// Abstract class used to get data from json locally or downloaded from remote server.
    /// </summary>
    public abstract class MetadataDownloader<T> : MetadataLoader<T> where T : class, IMetaDataSerializable, new()
    {
        protected ResourceDownloaderService m_resourceDownloaderService;

        public Callback OnDataLoaded = new Callback();

        // Name used to match Asset Bundle name in the downloader catalog or server.
        protected string m_resourceID = string.Empty;

        /// <summary>
        /// Subscribe the delegate used when the ResourceDownloaderService is ready.
        /// </summary>
        protected override void Init()
        {
            m_resourceDownloaderService = GlobalDirector.Service<ResourceDownloaderService>();
            // Subscribing before the check covers both cases: the manifest is already downloaded,
            // or it arrives later. A later manifest update loads the data again.
            m_resourceDownloaderService.OnMasterManifestUpdated += OnDownloaderReady;

            if (m_resourceDownloaderService.IsManifestDownloaded())
                OnDownloaderReady();
        }

        // Ask ResourceDownloaderService for the local or remote data
        protected override void LoadInternal(string group)
        {
            // If the manifest is downloaded start loading downloaded jsons
            if (m_resourceDownloaderService.IsManifestDownloaded())
            {
                // If the manifest is not downloaded yet, nothing loads here and OnDataLoaded is
                // not raised.
                m_resourceDownloaderService.RequestJsonDictionary(m_resourceID, dictionary =>
                {
                            // if there is no issue
                            if (dictionary != null)
                    {
                        HandleDownloadedDictionary(dictionary);
                        OnLoaded();
                    }
                        // if there is an issue
                        else
                    {
                        // A null dictionary falls back to the bundled local data. OnDataLoaded is
                        // raised on either path.
                        LoadLocalData(group);
                    }
                });
            }
        }

        /// <summary>
        /// Parse the downloaded dictionary and populates the local data structure or updates the values depending on the existing IDs.
        /// </summary>
        protected virtual void HandleDownloadedDictionary(Dictionary<string, object> dictionary)
        {
            foreach (KeyValuePair<string, object> keyValuePair in dictionary)
            {
                // The dictionary key becomes the item's ID. Each item is added without a group.
                T serializable = new T
                {
                    m_id = keyValuePair.Key
                };

                serializable.Deserialize(keyValuePair.Value);
                // An item already loaded with this ID is removed first, so the downloaded entry
                // replaces it.
                if (IsLoaded(serializable.m_id))
                    RemoveItem(serializable.m_id);

                AddItem(serializable, string.Empty);
            }
        }

        /// <summary>
        /// Load all local data.
        /// </summary>
        private void LoadLocalData(string group)
        {
            base.LoadInternal(group);
            OnLoaded();
        }

        private void OnLoaded()
        {
            OnDataLoaded.SafeInvoke();
        }

        private void OnDownloaderReady()
        {
            LoadGroup(string.Empty);
        }
    }
}
