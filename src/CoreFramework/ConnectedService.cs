namespace CoreFramework
{
    /// <summary>
    /// A service with work to do once the connection is made, such as loading its server data.
    /// Startup waits for every connected service to call OnConnected before it goes on.
    /// </summary>
    public abstract class ConnectedService : Service
    {
        public bool m_isConnected { get; private set; }

        /// <summary>
        /// Marks the post-connection work as done, whether it succeeded or not.
        /// </summary>
        protected void OnConnected()
        {
            m_isConnected = true;
        }
    }
}
