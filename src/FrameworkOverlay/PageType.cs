namespace FrameworkOverlay
{
    /// <summary>
    /// The pages of the overlay.
    /// </summary>
    public enum PageType
    {
        Profile,
        Games,
        GameDetail,
        Friends,
        FriendProfile,
        Achievements,
        Leaderboard
    }
}
