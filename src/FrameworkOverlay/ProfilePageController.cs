/*
 * Connects the profile view's name and picture events to the ProfileService and shows the
 * account's name and picture after each load or change. The service is found and the events
 * subscribed in InitialiseInternal, which runs once per controller, so handlers are never added
 * twice. Each refresh clears the status line and reloads the account before showing it.
 */
using System;
using CoreFramework;

namespace FrameworkOverlay
{
    /// <summary>
    /// Shows the player's profile and sets the name and picture through the ProfileService.
    /// </summary>
    public sealed class ProfilePageController : PageController
    {
        private ProfilePageView m_profilePageView;
        private ProfileService m_profileService;

        public ProfilePageController(LocalDirector localDirector, PageView pageView)
            : base(localDirector, pageView)
        {
            m_profilePageView = pageView as ProfilePageView;
        }

        protected override void InitialiseInternal(Action callback)
        {
            m_profileService = GlobalDirector.Service<ProfileService>();
            m_profilePageView.OnNameEntered += OnNameEntered;
            m_profilePageView.OnNextPicturePressed += OnNextPicturePressed;

            callback.SafeInvoke();
        }

        protected override void RefreshInternal(Action callback)
        {
            m_profilePageView.ShowStatus(string.Empty);
            m_profileService.RetrieveAccountInfo((profile) =>
            {
                ShowProfile();
                callback.SafeInvoke();
            }, false);
        }

        private void ShowProfile()
        {
            m_profilePageView.ShowProfile(m_profileService.GetDisplayName(), m_profileService.GetProfilePictureID());
        }

        private void OnNameEntered(string name)
        {
            m_profileService.SetDisplayName(name, (result) =>
            {
                // Success, Invalid and any other result each get their own status line.
                m_profilePageView.ShowStatus(result == DisplayNameResult.Success ? "Name saved" : result == DisplayNameResult.Invalid ? "Enter a name" : "The name could not be saved");
                ShowProfile();
            });
        }

        private void OnNextPicturePressed()
        {
            // IndexOf gives -1 for a picture not in the list, so the first picture is chosen; with
            // three IDs, index 2 wraps to 0.
            int index = Array.IndexOf(ProfileService.k_pictureIDs, m_profileService.GetProfilePictureID());
            string pictureID = ProfileService.k_pictureIDs[(index + 1) % ProfileService.k_pictureIDs.Length];

            m_profileService.SetProfilePicID(pictureID, (result) =>
            {
                m_profilePageView.ShowStatus(result == ProfilePictureResult.Success ? "Picture saved" : "The picture could not be saved");
                // Shown again on failure too, so the view keeps matching the service's values.
                ShowProfile();
            });
        }
    }
}
