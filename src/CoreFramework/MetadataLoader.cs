using System.Collections.Generic;
using CoreFramework.Json;
using UnityEngine;

namespace CoreFramework
{
    internal interface IMetadataLoader
    {
        void Initialise();
    }

    /// <summary>
    /// Items of metadata by id, read from the bundled file at m_dataPath under Resources: a JSON
    /// object of id to item data, as the downloaded one is. The MetadataService makes and starts
    /// each loader.
    /// </summary>
    public abstract class MetadataLoader<T> : IMetadataLoader where T : class, IMetaDataSerializable, new()
    {
        public enum LoaderBehaviour
        {
            LoadAllAtInit,
            LoadAllDelayed
        }

        /// <summary>
        /// How the data is split into files; one file holds every item.
        /// </summary>
        public enum FileType
        {
            SingleFile
        }

        protected string m_dataPath = string.Empty;
        protected LoaderBehaviour m_loaderBehaviour = LoaderBehaviour.LoadAllAtInit;
        protected FileType m_fileType = FileType.SingleFile;

        private readonly List<T> m_items = new List<T>();

        public void LoadGroup(string group)
        {
            LoadInternal(group);
        }

        public List<T> GetAllItems()
        {
            return new List<T>(m_items);
        }

        public T GetItem(string id)
        {
            return m_items.Find(item => item.m_id == id);
        }

        /// <summary>
        /// An item with the same id is replaced. The single file holds every group, so the group
        /// names only where the item came from.
        /// </summary>
        public void AddItem(T item, string group)
        {
            RemoveItem(item.m_id);
            m_items.Add(item);
        }

        public void RemoveItem(string id)
        {
            m_items.RemoveAll(item => item.m_id == id);
        }

        void IMetadataLoader.Initialise()
        {
            Init();

            if (m_loaderBehaviour == LoaderBehaviour.LoadAllAtInit)
            {
                LoadGroup(string.Empty);
            }
        }

        protected virtual void Init()
        {
        }

        protected virtual void LoadInternal(string group)
        {
            TextAsset file = Resources.Load<TextAsset>(System.IO.Path.ChangeExtension(m_dataPath, null));
            if (file == null)
            {
                Debug.LogError("No metadata at " + m_dataPath);
                return;
            }

            foreach (KeyValuePair<string, object> entry in JsonWrapper.AsDictionary(JsonWrapper.Deserialize(file.text)))
            {
                T item = new T { m_id = entry.Key };
                item.Deserialize(entry.Value);
                AddItem(item, group);
            }
        }

        protected bool IsLoaded(string id)
        {
            return GetItem(id) != null;
        }
    }
}
