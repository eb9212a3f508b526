namespace FrameworkOverlay
{
    /// <summary>
    /// The framework's popups; each name is the popup ID given to the PopupService.
    /// </summary>
    public enum PopupNames
    {
        PopupPrivacyNotice,
        PopupYesNo
    }
}
