using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// The global director of a game with the overlay: the core services, then the overlay's.
    /// Each service finds the others once all are registered; the login comes first, as the
    /// connection and the profile stand on it. The MetadataService makes the GameDataLoader.
    /// </summary>
    public abstract class OverlayGlobalDirector : GlobalDirector
    {
        protected override void OnStartAddServicesState()
        {
            base.OnStartAddServicesState();

            m_serviceSupplier.RegisterService<FacebookService>();
            m_serviceSupplier.RegisterService<LoginService>();
            m_serviceSupplier.RegisterService<ProfileService>();
            m_serviceSupplier.RegisterService<FriendsService>();
            m_serviceSupplier.RegisterService<AchievementService>();
            m_serviceSupplier.RegisterService<LeaderboardService>();
            m_serviceSupplier.RegisterService<MultiplayerService>();
            m_serviceSupplier.RegisterService<PushService>();
            m_serviceSupplier.RegisterService<LegalService>();
            m_serviceSupplier.RegisterService<MetricsService>();
            m_serviceSupplier.RegisterService<AdService>();
            m_serviceSupplier.RegisterService<AttributionService>();
        }
    }
}
