/*
 * Keeps a list of unseen news messages and shows them one per call as popups. The list is rebuilt
 * from the news resource each time the manifest update event fires, dropping every message whose
 * shown flag is already in PlayerPrefs. DisplayFirstMessage takes the first remaining message,
 * sets its flag and queues the popup.
 */
using System.Collections.Generic;
using CoreFramework.Json;
using UnityEngine;

namespace CoreFramework
{
    /// <summary>
    /// News for the player: the downloaded News.json, an object of message ID to its Header and
    /// Body. Each message is shown once.
    /// </summary>
    public sealed class UserMessageService : Service
    {
        private const string k_newsResourceID = "News.json";
        private const string k_keyHeader = "Header";
        private const string k_keyBody = "Body";
        /// <summary>
        /// A message with ID spring is flagged under MessageShown_spring.
        /// </summary>
        private const string k_keyShownFormat = "MessageShown_{0}";

        private readonly List<KeyValuePair<string, object>> m_messages = new List<KeyValuePair<string, object>>();
        private PopupService m_popupService;

        public override void OnCompleteInitialisation()
        {
            m_popupService = GlobalDirector.Service<PopupService>();

            ResourceDownloaderService resourceDownloaderService = GlobalDirector.Service<ResourceDownloaderService>();
            resourceDownloaderService.OnMasterManifestUpdated += () =>
            {
                resourceDownloaderService.RequestJsonDictionary(k_newsResourceID, (news) =>
                {
                    // Clearing first makes each manifest update replace the list rather than add
                    // to it.
                    m_messages.Clear();
                    m_messages.AddRange(JsonWrapper.AsDictionary(news));
                    m_messages.RemoveAll(message => PlayerPrefs.HasKey(string.Format(k_keyShownFormat, message.Key)));
                });
            };
        }

        public bool HasNews()
        {
            return m_messages.Count > 0;
        }

        public void DisplayFirstMessage()
        {
            if (HasNews())
            {
                KeyValuePair<string, object> message = m_messages[0];
                // The message is removed and flagged before the popup is built, so this call does
                // not show it again and a later rebuild of the list drops it.
                m_messages.RemoveAt(0);
                PlayerPrefs.SetInt(string.Format(k_keyShownFormat, message.Key), 1);

                Dictionary<string, object> content = JsonWrapper.AsDictionary(message.Value);
                PopupView popup = m_popupService.QueuePopup(PopupIdentifiers.k_popupGameNews, true);
                popup.SetHeaderText(JsonWrapper.AsString(JsonWrapper.GetValue(content, k_keyHeader)));
                popup.SetBodyText(JsonWrapper.AsString(JsonWrapper.GetValue(content, k_keyBody)));
            }
        }
    }
}
