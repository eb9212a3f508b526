/*
 * Routes messages by integer ID to listener delegates kept in one list per ID. Each post calls a
 * snapshot of that list while a posting flag is set. Removal requests go into two queues: one
 * removes a delegate from every ID, the other from one ID only. The queues are applied at once
 * when no post is running, otherwise when a post ends or on ServiceUpdate. Adds change the live
 * list at once, so a delivery already in progress does not see them.
 */
using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// Delivers messages by integer ID to the listeners added for that ID. Removals requested
    /// during a delivery are queued and applied once it ends. A delivery walks a copy of the list,
    /// so a listener may add listeners, or post a message that applies removals, while it runs.
    /// </summary>
    public sealed class MessageService : Service
    {
        public delegate void MessageDelegate(MessageData message);

        private Dictionary<int, List<MessageDelegate>> m_messageDictionary = new Dictionary<int, List<MessageDelegate>>();
        /// <summary>
        /// True only while a delivery runs; the removal methods check it to decide whether to
        /// defer.
        /// </summary>
        private bool m_posting;
        /// <summary>
        /// Delegates queued for removal from every ID's list.
        /// </summary>
        private List<MessageDelegate> m_listenersToBeRemoved = new List<MessageDelegate>();
        /// <summary>
        /// (ID, delegate) pairs queued for removal from that ID's list only.
        /// </summary>
        private List<KeyValuePair<int, MessageDelegate>> m_listenersToBeRemovedForMessage = new List<KeyValuePair<int, MessageDelegate>>();

        public override void ServiceUpdate()
        {
            RemoveAllPendingListeners();
        }

        public void PostMessage(MessageData message)
        {
            // Saves the previous flag so that a nested post made by a listener restores true
            // rather than false, and the outer delivery keeps deferring removals.
            bool posting = m_posting;

            m_posting = true;
            if (m_messageDictionary.ContainsKey(message.m_messageID))
            {
                // Iterates an array copy, so listeners that add or remove listeners do not break
                // the loop; a listener removed mid-delivery is still called in this pass.
                foreach (MessageDelegate messageDelegate in m_messageDictionary[message.m_messageID].ToArray())
                {
                    // AddListener does not reject null, so null entries are skipped here.
                    if (messageDelegate != null)
                        messageDelegate(message);
                }
            }
            m_posting = posting;

            // Runs even inside a nested post, which applies removals queued so far while the outer
            // delivery continues on its own copy.
            RemoveAllPendingListeners();
        }

        public void PostMessage(int messageID)
        {
            // Missing sender or data are passed as null.
            MessageData messageData = new MessageData(messageID, null, null);

            PostMessage(messageData);
            RemoveAllPendingListeners();
        }

        public void PostMessage(int messageID, object sender)
        {
            MessageData messageData = new MessageData(messageID, sender, null);

            PostMessage(messageData);
            RemoveAllPendingListeners();
        }

        public void PostMessage(int messageID, object sender, Dictionary<object, object> data)
        {
            MessageData messageData = new MessageData(messageID, sender, data);

            PostMessage(messageData);
            RemoveAllPendingListeners();
        }

        public void PostMessage(int messageID, Dictionary<object, object> data)
        {
            MessageData messageData = new MessageData(messageID, null, data);
            PostMessage(messageData);
            RemoveAllPendingListeners();
        }

        public void AddListener(int messageID, MessageDelegate messageDelegate)
        {
            // Lists are created on first add and never taken out of the dictionary, even when
            // emptied.
            if (!m_messageDictionary.ContainsKey(messageID))
            {
                m_messageDictionary[messageID] = new List<MessageDelegate>();
            }

            // Duplicates are kept: a delegate added twice is called twice per post, and removal
            // takes out every copy.
            m_messageDictionary[messageID].Add(messageDelegate);
        }

        /// <summary>
        /// Method used to remove listeners with certain messageID
        /// </summary>
        public void RemoveAllListenersForMessageID(int messageID)
        {
            if (m_messageDictionary.ContainsKey(messageID))
            {
                // Queues each current listener instead of clearing the list, so a running delivery
                // is untouched; an unknown ID queues nothing.
                m_messageDictionary[messageID].ForEach(listenerItem =>
                {
                    m_listenersToBeRemovedForMessage.Add(new KeyValuePair<int, MessageDelegate>(messageID, listenerItem));
                });
            }

            if (!m_posting)
            {
                RemovePendingListenersForMessage();
            }
        }

        public void RemoveListener(MessageDelegate messageDelegate)
        {
            m_listenersToBeRemoved.Add(messageDelegate);

            if (m_posting == false)
            {
                RemovePendingListeners();
            }
        }

        public void RemoveListener(int messageID, MessageDelegate messageDelegate)
        {
            m_listenersToBeRemovedForMessage.Add(new KeyValuePair<int, MessageDelegate>(messageID, messageDelegate));

            if (m_posting == false)
            {
                RemovePendingListenersForMessage();
            }
        }

        private void RemoveAllPendingListeners()
        {
            RemovePendingListeners();
            RemovePendingListenersForMessage();
        }

        private void RemovePendingListeners()
        {
            if (m_listenersToBeRemoved.Count > 0)
            {
                m_listenersToBeRemoved.ForEach(listenerToBeRemoved =>
                {
                    foreach (KeyValuePair<int, List<MessageDelegate>> keyValuePair in m_messageDictionary)
                    {
                        // Delegate == compares target and method, so an equal delegate built
                        // separately also matches.
                        keyValuePair.Value.RemoveAll(listItem => listItem == listenerToBeRemoved);
                    }
                });

                m_listenersToBeRemoved.Clear();
            }
        }

        private void RemovePendingListenersForMessage()
        {
            if (m_listenersToBeRemovedForMessage.Count > 0)
            {
                m_listenersToBeRemovedForMessage.ForEach(listenerToBeRemoved =>
                {
                    // Pairs whose ID was never added are dropped silently.
                    if (m_messageDictionary.ContainsKey(listenerToBeRemoved.Key))
                    {
                        m_messageDictionary[listenerToBeRemoved.Key].RemoveAll(listItem => listItem == listenerToBeRemoved.Value);
                    }
                });

                m_listenersToBeRemovedForMessage.Clear();
            }
        }
    }
}
