using System;

namespace CoreFramework
{
    /// <summary>
    /// Whether the game reaches its back end. Connecting is the login handler's work, which the
    /// login layer sets; without one there is no back end to reach and the game counts as online.
    /// The connection counts as made once an attempt succeeds, or fails while offline play is
    /// allowed; CallWhenConnected waits for that.
    /// </summary>
    public sealed class ConnectionService : Service
    {
        public bool m_isOnline { get; private set; }
        public bool m_allowOffline { get; set; }

        private Action<Action<bool>> m_loginHandler;
        private readonly Callback m_connected = new Callback();
        private Callback m_attempt;

        /// <summary>
        /// The handler logs in and calls back with its success.
        /// </summary>
        public void SetLoginHandler(Action<Action<bool>> loginHandler)
        {
            m_loginHandler = loginHandler;
        }

        public void CallWhenConnected(Action callback)
        {
            m_connected.CallWhenTriggered(callback);
        }

        /// <summary>
        /// Tries to connect unless online already, then calls back whatever the outcome; the
        /// caller reads m_isOnline. Requests made during an attempt wait for it.
        /// </summary>
        public void RequestConnect(Action callback)
        {
            if (m_isOnline)
            {
                callback.SafeInvoke();
                return;
            }

            if (m_attempt != null)
            {
                m_attempt.CallWhenTriggered(callback);
                return;
            }

            m_attempt = new Callback();
            m_attempt.CallWhenTriggered(callback);
            if (m_loginHandler != null)
            {
                m_loginHandler(OnConnectAttempted);
            }
            else
            {
                OnConnectAttempted(true);
            }
        }

        private void OnConnectAttempted(bool success)
        {
            m_isOnline = success;

            if (success || m_allowOffline)
            {
                m_connected.SafeInvoke();
            }

            Callback attempt = m_attempt;
            m_attempt = null;
            attempt.SafeInvoke();
        }
    }
}
