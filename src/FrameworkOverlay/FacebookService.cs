using CoreFramework;
using Facebook.Unity;

namespace FrameworkOverlay
{
    /// <summary>
    /// The overlay's view of the Facebook SDK.
    /// </summary>
    public sealed class FacebookService : Service
    {
        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }
    }
}
