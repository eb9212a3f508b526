/*
 * Shows the opponent's name and picture with a loss message at the end of a multiplayer match. OK
 * deletes the current game and loads the mode-select scene.
 */
using FrameworkOverlay;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class popupMPMatchResult : MonoBehaviour
{
    public Text nameText;
    public Image profilePic;
    public Text lostText;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Setup(Sprite friendSprite, string name)
    {
        nameText.text = name;
        // A null sprite leaves the picture already shown in place.
        if (friendSprite != null)
        {
            profilePic.sprite = friendSprite;
        }

    }

    public void SetLoseText(string text)
    {
        lostText.text = text;
    }

    public void OKClicked()
    {
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();
        game.DeleteGame();

        SceneManager.LoadScene("Menu_SP_MP_Select");
    }
}
