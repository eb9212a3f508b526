using System;
using System.Collections.Generic;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Remote notifications: listeners get each one's payload. This build has no notification
    /// provider, so none arrives and none is shown.
    /// </summary>
    public sealed class PushService : Service
    {
        private event Action<Dictionary<string, string>> OnPushReceived;

        public void CallWhenPushReceived(Action<Dictionary<string, string>> callback)
        {
            OnPushReceived += callback;
        }

        public void ClearNotification()
        {
        }
    }
}
