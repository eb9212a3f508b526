/*
 * Shows the opponent found for a random match. Start resolves the game from the joined room name,
 * makes it current and fills in the name and picture of player slot 0. OK closes the popup and
 * opens the popup list.
 */
using FrameworkOverlay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class popupMatchFound : MonoBehaviour
{
    public Text playerNameText;
    public Image playerPic;

    // Use this for initialization
    void Start()
    {
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetGameByRoomID(photonManager.Instance.GetJoinedRoomName());
        saveDataManager.Instance.multiplayerData.SetCurrentMPGame(game);

        playerNameText.text = game.m_sPlayerNames[0];
        Sprite opSprite = socialManager.Instance.GetOpponentProfilePic(game.m_bFriendChallenge, game.m_FacebookIDs[0], game.m_sPlayerPlayfabIds[0], game.m_iPlayerPics[0]);
        if (opSprite != null)
        {
            playerPic.sprite = opSprite;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OKClicked()
    {
        GameObject.Destroy(gameObject);
        popupManager.Instance.PopupListStart();
    }
}
