using System.Collections.Generic;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// Plays the framework's sound effects: each is a prefab holding an AudioSource, in
    /// Resources/Audio, made once under a kept object. A sound without a prefab is not played.
    /// </summary>
    public sealed class AudioService : Service
    {
        private const string k_sfxPathFormat = "Audio/{0}";

        private readonly Dictionary<string, AudioSource> m_sources = new Dictionary<string, AudioSource>();
        private GameObject m_root;

        public void PlaySFX(string sfxID)
        {
            AudioSource source;
            if (!m_sources.TryGetValue(sfxID, out source) || source == null)
            {
                GameObject prefab = Resources.Load<GameObject>(string.Format(k_sfxPathFormat, sfxID));
                if (prefab != null)
                {
                    if (m_root == null)
                    {
                        m_root = new GameObject(nameof(AudioService));
                        Object.DontDestroyOnLoad(m_root);
                    }

                    source = Object.Instantiate(prefab, m_root.transform).GetComponent<AudioSource>();
                }

                m_sources[sfxID] = source;
            }

            if (source != null)
            {
                source.Play();
            }
        }
    }
}
