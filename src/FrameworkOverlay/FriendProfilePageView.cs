/*
 * Builds the name text, picture, games list and challenge button in Awake, and ShowProfile then
 * fills them from a profile and prepared game rows; the button only raises OnChallengePressed.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using TMPro;

namespace FrameworkOverlay
{
    /// <summary>
    /// A friend's name, picture and games, and a button to challenge them.
    /// </summary>
    public sealed class FriendProfilePageView : PageView
    {
        public event Action OnChallengePressed;

        private TextMeshProUGUI m_displayName;
        private ImageDownloadComponent m_picture;
        private UnityEngine.Transform m_gamesHolder;

        public void ShowProfile(ProfileData profile, List<string> games)
        {
            m_displayName.text = profile.GetDisplayName();
            // The picture component is given the profile's picture ID, not an image.
            m_picture.Initialise(profile.m_pictureID);
            ShowRows(m_gamesHolder, games);
        }

        private void Awake()
        {
            m_displayName = AddPart<TextMeshProUGUI>(transform, "DisplayName");
            m_picture = AddPart<ImageDownloadComponent>(transform, "Picture");
            m_gamesHolder = AddObject(transform, "Games").transform;
            // The button text is Challenge; what happens next is left to the event's subscribers.
            AddButton(transform, "ChallengeButton", "Challenge", () => OnChallengePressed.SafeInvoke());
        }
    }
}
