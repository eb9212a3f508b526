/*
 * Builds the list entry for one online game and routes taps on it. SetGame works out which side is
 * the local player from the PlayFab ids and picks a status line and a set of flags. It also lays
 * out the per-round result tokens and profile pictures, and greys the entry out when it cannot be
 * played. Update refreshes the countdown every frame, which also sets m_bCanPlay. ContinueGame,
 * QuitGame and DeleteClick read these flags to choose a popup, a scene load or a game action.
 * mpResultsData holds two bonuses and a send state, all starting at -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class mpResultsData
{
    public int m_iTimeBonus;
    public int m_iLifeBonus;

    // -1 not in progress, 0 in progress, 1 completed
    public int m_iSentToServer;

    /// <summary>
    /// -1 marks both bonuses as not set yet and the send state as not in progress.
    /// </summary>
    public void Init()
    {
        m_iTimeBonus = -1;
        m_iLifeBonus = -1;
        m_iSentToServer = -1;
    }
}

public class multiplayerGameButtonScript : MonoBehaviour {

    photonRoom                  m_Room;

    multiplayerGameData         m_Game;

    /// <summary>
    /// SetGame sets these flags for the tap handlers; m_bCanPlay is set by UpdateTime instead.
    /// </summary>
    bool                        m_bButtonGoesToResults;
    bool                        m_bButtonGoesToNextRound;
    bool                        m_bChallengePrompt;
    bool                        m_bOpponentForfeited;
    bool                        m_bUserDeclined;
    bool                        m_bWaitingForOpponent;
    bool                        m_bCanPlay;

    public Text                 timerText;
    Image[]                     playerProfilePics;

    /// <summary>
    /// Round-result tokens on each side are filled left to right by AddPlayerCounter, using
    /// numPlayerTokens as the next free slot.
    /// </summary>
    public GameObject[] player1Tokens;
    public GameObject[] player2Tokens;
    public Text[] playerNames;

    public int[] numPlayerTokens;

    public GameObject timeLeftText;
    public GameObject timeLeftTextHours;
    public GameObject panel;
    public GameObject exitButton;
    public GameObject greenPanel;
    public GameObject greyPanel;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        UpdateTime();
    }

    public void SetGame( multiplayerGameData game )
    {
        m_Game = game;

        // The counts restart at zero so the token loop below lays the tokens out again from the
        // first slot.
        numPlayerTokens = new int[2];
        numPlayerTokens[ 0 ] = 0;
        numPlayerTokens[ 1 ] = 0;

        // A tap anywhere on the panel goes to ContinueGame.
        panel.GetComponent<scrollableEventScript>().SetClickCallback(ContinueGame);

        playerProfilePics = new Image[ 2 ];
        playerProfilePics[ 0 ] = transform.Find( "Profile_Pic_Player1" ).GetComponent<Image>();
        playerProfilePics[ 1 ] = transform.Find( "Profile_Pic_Player2" ).GetComponent<Image>();

        // Reset values
        m_bChallengePrompt = false;
        // Only these two flags are reset here; the other tap flags keep any value they had from an
        // earlier call on this entry.
        m_bUserDeclined = false;

        // This value is 1-based for display, so stored round 2 shows as 3. Once results have been
        // seen it goes up one more, so the token loop below includes the round just finished.
        int iRoundNumber = game.m_iRoundNumber + 1;

        Transform roundsTransform = transform.Find("Rounds_Bar_All");
        roundsTransform.Find("Round_Number_Text").GetComponent<Text>().text = "" + iRoundNumber;

        string roundText = "Round";
        bool isRoundOver = false;
        if (isRoundOver == true)
        {
            roundText = "Round Over";
        }
        roundsTransform.Find("Round_Text").GetComponent<Text>().text = roundText;

        string resultsText = string.Empty;

        if ( game.m_iSeenResults == 1)
        {
            iRoundNumber += 1;
        }

        bool bCanPlayTurn = false;
        bool bRoundOver = false;

        //is it my turn 
        //poulate player names

        //which one has been initialised?
        int playerIndex = 0;
        int opponentIndex = 1;

        // The local player is side 0 unless slot 0 holds another PlayFab id, in which case the
        // sides swap. Names, bonuses and pictures are all read through these two indices.
        if (game.m_sPlayerPlayfabIds[ 0 ] != playfabManager.Instance.PlayFabId)
        {
            playerIndex = 1;
            opponentIndex = 0;
        }

        playerNames[playerIndex].text = game.m_sPlayerNames[playerIndex];
        playerNames[opponentIndex].text = game.m_sPlayerNames[opponentIndex];


        if (game.CanPlayTurn())
        {
            bCanPlayTurn = true;
        }

        //check if the bonus here is -1 or double -1
        if ( game.m_iLivesBonus[ playerIndex ] != -1 && game.m_iLivesBonus[ opponentIndex ] != -1 )
        {
            bRoundOver = true;
        }

        // The status order is own forfeit, then round over, then own turn, then waiting. The
        // opponent-forfeit and challenge checks below can replace this text.
        if (game.m_bForfeited)
        {
            resultsText = "PLAYER FORFEITED!";
        }
        else if ( bRoundOver )
        {
            //round is over but we haven't seen the results
            if (game.m_iSeenResults == 1)
            {
                // Results already seen means the next tap starts the following round; otherwise
                // the tap shows the results first.
                m_bButtonGoesToNextRound = true;
                resultsText = "TAP TO PLAY NEXT ROUND!";
            }
            else
            {
                m_bButtonGoesToResults = true;
                resultsText = "TAP TO SEE RESULT!";
            }
        }
        else if ( bCanPlayTurn )
        {
            resultsText = "TAP TO PLAY";
        }
        else
        {
            // An empty opponent id means nobody has joined yet, and an empty name falls back to a
            // generic label.
            if (string.IsNullOrEmpty(game.m_sPlayerPlayfabIds[ opponentIndex ]))
            {
                resultsText = "WAITING FOR PLAYER TO JOIN";
            }
            else if (game.m_sPlayerNames[ opponentIndex ] == string.Empty)
            {
                resultsText = "OPPONENT TO PLAY";
            }
            else
            {
                resultsText = game.m_sPlayerNames[ opponentIndex ] + " TO PLAY";
            }

            m_bButtonGoesToResults = false;
            m_bWaitingForOpponent = true;
        }

        // An opponent forfeit overrides any status chosen above and blocks play through
        // m_bOpponentForfeited.
        if (game.m_bOpponentForfeited)
        {
            m_bOpponentForfeited = true;
            resultsText = game.m_sPlayerNames[ opponentIndex ] + " forfeited the match!";
        }
        else if (game.m_bFriendChallenge)
        {
            // It's a friend game; either prompt the user to accept or decline
            if ( game.m_ownerPlayfabId != playfabManager.Instance.PlayFabId )
            {
                // Reached only when this player did not create the game. The prompt appears only
                // while the challenge is unanswered (-1) and slot 1 has no lives bonus yet.
                if (game.m_iChallengeAccepted == -1 && game.m_iLivesBonus[ 1 ] == -1 )
                {
                    Debug.Log( "Friend challenge - " + game.m_sPlayerNames[ opponentIndex ] );

                    m_bChallengePrompt = true;
                    resultsText = game.m_sPlayerNames[ opponentIndex ] + " has challenged you!";
                }
            }
            else
            {
                // For a challenge this player sent, 0 means the friend declined it.
                if (game.m_iChallengeAccepted == 0)
                {
                    resultsText = game.m_sPlayerNames[ opponentIndex ] + " has declined your challenge!";
                    m_bUserDeclined = true;
                }
            }
        }

        transform.Find( "Results_Bar_All" ).Find( "Results_Text" ).GetComponent<Text>().text = resultsText;

        //reset everything
        player1Tokens[0].SetActive(false);
        // Tokens and their loss markers are hidden before the rebuild, so an entry that was set
        // before starts clean.
        player1Tokens[0].transform.Find("Loss").gameObject.SetActive(false);
        player1Tokens[1].SetActive(false);
        player1Tokens[1].transform.Find("Loss").gameObject.SetActive(false);

        player2Tokens[0].SetActive(false);
        player2Tokens[0].transform.Find("Loss").gameObject.SetActive(false);
        player2Tokens[1].SetActive(false);
        player2Tokens[1].transform.Find("Loss").gameObject.SetActive(false);


        // Each finished round adds tokens: 1 gives slot-0 a win, 2 gives slot-1 a win, and 0 gives
        // both a token marked as a loss. For example, stored round 2 with results unseen gives
        // iRoundNumber 3, so rounds 0 and 1 are drawn.
        for (int i = 0; i < iRoundNumber - 1; i++)
        {
            if (m_Game.m_iRoundsWon[i] == 1)
            {
                AddPlayerCounter(0, true);
            }
            else if (m_Game.m_iRoundsWon[i] == 2)
            {
                AddPlayerCounter(1, true);
            }
            else if (m_Game.m_iRoundsWon[i] == 0)
            {
                AddPlayerCounter(0, false);
                AddPlayerCounter(1, false);
            }

        }

        //profile pics
        Sprite player1Pic = socialManager.Instance.GetMyProfilePic();
        // A null picture keeps the image's existing sprite; the same holds for the opponent below.
        if (player1Pic != null)
        {
            playerProfilePics[playerIndex].sprite = player1Pic;
        }

        // The opponent's picture is looked up with their stored picture index, Facebook id and
        // PlayFab id, and whether the game is a friend challenge.
        int opponentProfilePicIndex = game.m_iPlayerPics[opponentIndex];

        Sprite player2Pic = socialManager.Instance.GetOpponentProfilePic(game.m_bFriendChallenge,
                                                                            game.m_FacebookIDs[opponentIndex],
                                                                            game.m_sPlayerPlayfabIds[opponentIndex],
                                                                            opponentProfilePicIndex);
        if (player2Pic != null)
        {
            playerProfilePics[opponentIndex].sprite = player2Pic;
        }


        // Calculate time remaining on go
        UpdateTime();

        // UpdateTime has just refreshed m_bCanPlay. Any blocking state switches to the grey panel
        // and freezes the results bar animation by setting its speed to 0.
        if (m_bUserDeclined || m_bOpponentForfeited || !m_bCanPlay || m_bWaitingForOpponent|| m_Game.m_bForfeited)
        {
            greenPanel.SetActive(false);
            greyPanel.SetActive(true);
            transform.Find("Results_Bar_All").GetComponent<Animator>().speed = 0.0f;
        }
    }

    /// <summary>
    /// Shows the next unused token for side 0 or 1 and marks it as a loss when win is false; other
    /// indices do nothing. Each side can take at most as many calls as its token array has entries.
    /// </summary>
    void AddPlayerCounter(int playerIndex, bool win)
    {
        if (playerIndex == 0)
        {
            player1Tokens[numPlayerTokens[0]].SetActive(true);

            if (!win)
            {
                player1Tokens[numPlayerTokens[0]].transform.Find("Loss").gameObject.SetActive(true);
            }

            numPlayerTokens[0]++;
        }
        else if (playerIndex == 1)
        {
            player2Tokens[numPlayerTokens[1]].SetActive(true);

            if (!win)
            {
                player2Tokens[numPlayerTokens[1]].transform.Find("Loss").gameObject.SetActive(true);
            }

            numPlayerTokens[1]++;
        }
    }

    public void UpdateTime()
    {
        // A declined challenge shows 00:00 and leaves m_bCanPlay unchanged.
        if (m_bUserDeclined)
        {
            timerText.text = "00:00";
            return;
        }

        int matchStartTimestamp = m_Game.m_timeStamp;

        // Time left is MP_GAME_TIME minus the seconds since the game's timestamp on the estimated
        // server clock. For example, 3600 seconds left shows 1 with the hours label, and 3599 left
        // shows 59:59.
        int timeElapsed = playfabManager.Instance.GetEstimatedServerTimestamp() - matchStartTimestamp;
        int timeLimit = globals.MP_GAME_TIME;

        int timeLeft = timeLimit - timeElapsed;

        if (timeLeft >= 0)
        {
            int hoursLeft = timeLeft / 3600;
            if (hoursLeft >= 1)
            {
                string leftString = "" + hoursLeft;

                // Only the singular label is set here; any other hour count keeps the label's
                // current text.
                if (hoursLeft == 1)
                {
                    timeLeftTextHours.GetComponent<Text>().text = "Hour Left";
                }

                timerText.text = leftString;

                timeLeftText.SetActive(false);
                timeLeftTextHours.SetActive(true);
            }
            else
            {
                System.TimeSpan t = System.TimeSpan.FromSeconds(timeLeft);

                string timeLeftString = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

                timerText.text = timeLeftString;

                timeLeftText.SetActive(true);
                timeLeftTextHours.SetActive(false);
            }

            // m_bCanPlay becomes false once the deadline passes, and ContinueGame and QuitGame
            // then treat the game as expired.
            m_bCanPlay = true;
        }
        else
        {
            m_bCanPlay = false;
        }
    }

    /// <summary>
    /// Accepting makes this the current game and opens the start popup directly.
    /// </summary>
    public void AcceptChallenge()
    {
        m_Game.AcceptChallenge();

        saveDataManager.Instance.multiplayerData.SetCurrentMPGame(m_Game);

        popupManager.Instance.PopupListStart();
    }

    public void DeclineChallenge()
    {
        m_Game.DeclineChallenge();

        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_MultiplayerOnline");
    }

    /// <summary>
    /// The checks run in a fixed order so blocking states come first: declined, opponent forfeit,
    /// expired, waiting, challenge prompt, own forfeit. Only after them is the game made current
    /// and sent to results, the next round or the start popup.
    /// </summary>
    public void ContinueGame()
    {
        if (m_bUserDeclined)
        {
            popupManager.Instance.PopupNotification("Your challenge was declined.", QuitGame);
            return;
        }

        if (m_bOpponentForfeited)
        {
            popupManager.Instance.PopupNotification("Your opponent forfeited the match.", QuitGame);
            return;
        }

        if (!m_bCanPlay)
        {
            // Calculate who failed to play in time
            if (!m_bWaitingForOpponent)
            {
                // When the clock ran out and this player was not waiting, the missed turn was this
                // player's; otherwise it was the opponent's.
                popupManager.Instance.PopupNotification("You failed to play in time! You forfeit this match!", QuitGame);
            }
            else
            {
                popupManager.Instance.PopupNotification("Your opponent failed to play in time! they forfeited this match!", QuitGame);
            }

            return;
        }

        if (m_bWaitingForOpponent)
        {
            popupManager.Instance.PopupNotification("Waiting for your opponent to play.", null);
            return;
        }

        if (m_bChallengePrompt)
        {
            popupManager.Instance.PopupQuestion("Do you accept the challenge?", AcceptChallenge, DeclineChallenge, "YES", "NO");
            return;
        }

        if (m_Game.m_bForfeited)
        {
            return;
        }

        // Marks the session as an online game before the current game is stored.
        globals.SetOnlineGame();

        saveDataManager.Instance.multiplayerData.SetCurrentMPGame(m_Game);

        if (m_bButtonGoesToResults)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_MultiplayerResults_2");
        }
        else if (m_bButtonGoesToNextRound)
        {
            // The round is incremented before the popup opens, so the game starts at the next
            // round.
            saveDataManager.Instance.multiplayerData.IncrementRound();
            popupManager.Instance.PopupListStart();
        }
        else
        {
            popupManager.Instance.PopupListStart();
        }
    }

    /// <summary>
    /// Declined, expired or opponent-forfeited games are deleted, a received challenge still
    /// pending is declined, and any other game is forfeited. Every path returns to the online games
    /// menu.
    /// </summary>
    public void QuitGame()
    {
        if (m_bUserDeclined || !m_bCanPlay || m_bOpponentForfeited)
        {
            m_Game.DeleteGame();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_MultiplayerOnline");
            return;
        }

        if (m_bChallengePrompt)
        {
            DeclineChallenge();
            return;
        }

        m_Game.ForfeitGame();

        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_MultiplayerOnline");
    }

    /// <summary>
    /// Declined and opponent-forfeited games quit at once; every other state asks for confirmation
    /// first.
    /// </summary>
    public void DeleteClick()
    {
        if (m_bUserDeclined || m_bOpponentForfeited)
        {
            QuitGame();
            return;
        }

        popupManager.Instance.PopupQuestion("Are you sure you want to quit this game?", QuitGame, null, "YES", "NO");
    }
}
