using System;
using CoreFramework;
using TMPro;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    /// <summary>
    /// The player's name and picture, a field and button to set the name, a button to change the
    /// picture, and a line telling how the last change went.
    /// </summary>
    public sealed class ProfilePageView : PageView
    {
        public event Action<string> OnNameEntered;
        public event Action OnNextPicturePressed;

        private TextMeshProUGUI m_displayName;
        private ImageDownloadComponent m_picture;
        private InputField m_nameInput;
        private TextMeshProUGUI m_status;

        public void ShowProfile(string displayName, string pictureID)
        {
            m_displayName.text = displayName != string.Empty ? displayName : "No name yet";
            m_picture.Initialise(pictureID);
        }

        public void ShowStatus(string status)
        {
            m_status.text = status;
        }

        private void Awake()
        {
            m_displayName = AddPart<TextMeshProUGUI>(transform, "DisplayName");
            m_picture = AddPart<ImageDownloadComponent>(transform, "Picture");
            m_nameInput = AddPart<InputField>(transform, "NameInput");
            AddButton(transform, "SaveName", "Save name", () => OnNameEntered.SafeInvoke(m_nameInput.text));
            AddButton(transform, "NextPicture", "Next picture", () => OnNextPicturePressed.SafeInvoke());
            m_status = AddPart<TextMeshProUGUI>(transform, "Status");
        }
    }
}
