/*
 * Shows one saved multiplayer game in a list. init caches the canvas group and five colour icons,
 * SetGame fills in the team-coloured player names and a turn number, and Show and Hide toggle
 * visibility and input through the canvas group. ContinueGame makes this game the current one and
 * opens the start popup. When no room is set, Delete removes the game by its list index and
 * reloads the multiplayer menu to rebuild the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class mpActiveGameButton : MonoBehaviour {

    playerColourIconScript[]    m_pColours;
    CanvasGroup                 m_pCanvasGroup;
    int                         m_iGameIndex;
    photonRoom                  m_Room;

    multiplayerGameData         m_Game;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    /// <summary>
    /// Must run before Show or Hide, which use the cached canvas group, and it clears m_Room.
    /// </summary>
    public void init()
    {
        m_Room = null;

        m_pCanvasGroup = transform.GetComponent<CanvasGroup>();

        m_pColours = new playerColourIconScript[5];

        for (int i = 0; i < 5; ++i)
        {
            m_pColours[i] = transform.Find("PlayerColourIcon_" + i).GetComponent<playerColourIconScript>();
        }
    }

    /// <summary>
    /// Alpha 0 hides the entry and interactable false stops its input, but it still takes its place
    /// in the layout.
    /// </summary>
    public void Hide()
    {
        m_pCanvasGroup.alpha = 0.0f;
        m_pCanvasGroup.interactable = false;
    }

    public void Show()
    {
        m_pCanvasGroup.alpha = 1.0f;
        m_pCanvasGroup.interactable = true;
    }

    /// <summary>
    /// Delete passes this index to globals.DeleteMPGame, so it must be the game's position in that
    /// list.
    /// </summary>
    public void SetGameIndex(int iIndex)
    {
        m_iGameIndex = iIndex;
    }

    public void SetGame( multiplayerGameData game )
    {
        m_Game = game;

        transform.Find("Player1NameText").GetComponent<Text>().color = colourScheme.mp_team_colours[0];
        transform.Find("Player2NameText").GetComponent<Text>().color = colourScheme.mp_team_colours[1];

        transform.Find("Player1NameText").GetComponent<Text>().text = game.m_sPlayerNames[0];
        transform.Find("Player2NameText").GetComponent<Text>().text = game.m_sPlayerNames[1];

        // Rounds are stored 0-based, so round 0 shows as "TURN 1".
        int iTurnNumber = game.m_iRoundNumber + 1;
        transform.Find("turnText").GetComponent<Text>().text = "TURN " + iTurnNumber;
    }

    public void ContinueGame()
    {
        saveDataManager.Instance.multiplayerData.SetCurrentMPGame( m_Game );
        popupManager.Instance.PopupListStart();
    }

    public void Delete()
    {
        if (m_Room != null)
        {
        }
        else
        {
            globals.DeleteMPGame( m_iGameIndex );

            // reload this scene to refresh games
            UnityEngine.SceneManagement.SceneManager.LoadScene( "Menu_Multiplayer" );
        }
    }
}
