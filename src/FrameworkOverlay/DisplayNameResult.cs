namespace FrameworkOverlay
{
    /// <summary>
    /// The outcome of ProfileService.SetDisplayName.
    /// </summary>
    public enum DisplayNameResult
    {
        Success,
        Invalid,
        Failed
    }
}
