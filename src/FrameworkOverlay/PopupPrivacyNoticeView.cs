using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// The terms notice. It must be accepted: it has no back button, and confirming dismisses it.
    /// </summary>
    public class PopupPrivacyNoticeView : PopupView
    {
        protected override void Awake()
        {
            base.Awake();

            DisableBackButton();
        }
    }
}
