namespace FrameworkOverlay
{
    /// <summary>
    /// The outcome of ProfileService.SetProfilePicID.
    /// </summary>
    public enum ProfilePictureResult
    {
        Success,
        Failed
    }
}
