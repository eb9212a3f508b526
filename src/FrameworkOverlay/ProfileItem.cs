using System;
using CoreFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FrameworkOverlay
{
    /// <summary>
    /// A player's card: their name and picture, and with showScore their score in the game. The
    /// card is named after the player, and pressing it selects the player.
    /// </summary>
    public class ProfileItem : MonoBehaviour
    {
        public event Action<ProfileData> OnSelected;

        public void Initialise(ProfileData profile, string gameID, bool showScore)
        {
            PageView.Clear(transform);
            gameObject.name = profile.GetDisplayName();

            Button button = GetComponent<Button>() ?? gameObject.AddComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnSelected.SafeInvoke(profile));

            PageView.AddPart<TextMeshProUGUI>(transform, "Name").text = profile.GetDisplayName();
            PageView.AddPart<ImageDownloadComponent>(transform, "Picture").Initialise(profile.m_pictureID);

            GameDetailData detail = profile.GetGameDetail(gameID);
            if (showScore && detail != null)
            {
                PageView.AddPart<TextMeshProUGUI>(transform, "Score").text = detail.m_score.ToString();
            }
        }
    }
}
