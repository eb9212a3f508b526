using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// A message for MessageService: its ID, who sent it and what it carries.
    /// </summary>
    public sealed class MessageData
    {
        public readonly int m_messageID;
        public readonly object m_sender;
        public readonly Dictionary<object, object> m_data;

        public MessageData(int messageID, object sender, Dictionary<object, object> data)
        {
            m_messageID = messageID;
            m_sender = sender;
            m_data = data;
        }
    }
}
