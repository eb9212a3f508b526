// Stands in for the GameAnalytics SDK (GameAnalyticsSDK): the game only imports the namespace.
namespace GameAnalyticsSDK
{
    internal static class GameAnalytics { }
}
