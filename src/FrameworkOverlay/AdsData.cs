using System;

namespace FrameworkOverlay
{
    /// <summary>
    /// The ad unit IDs of one platform. An empty ID leaves that kind of ad out.
    /// </summary>
    [Serializable]
    public class AdsData
    {
        public string m_appID = string.Empty;
        public string m_bannerID = string.Empty;
        public string m_interstitialID = string.Empty;
        public string m_videoID = string.Empty;
    }
}
