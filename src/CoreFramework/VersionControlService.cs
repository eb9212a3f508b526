using System;

namespace CoreFramework
{
    /// <summary>
    /// Versions of what the player must agree to. The legal terms ship with the build, so their
    /// version is the build's: raise it when the terms change.
    /// </summary>
    public sealed class VersionControlService : Service
    {
        private const int k_legalVersion = 1;

        public void CheckLegalVersion(Action<int> callback)
        {
            callback.SafeInvoke(k_legalVersion);
        }
    }
}
