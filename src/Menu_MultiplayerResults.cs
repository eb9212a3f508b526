/*
 * Drives the multiplayer round results screen as a timer-based state machine. Start reads the
 * current game from save data, fills in the round number, subject, profile pictures and past-round
 * tokens, and checks whether a player timed out. Update counts down m_fResultsDelay and, when it
 * drops below zero, runs one step for m_iResultsState. Each step either sets a new delay itself or
 * starts a score panel animation whose completion callback, ResultStateFinished, sets it. The
 * steps play each player's time-left and lives counts, award the round token, then show the round
 * and match outcome, and the button handlers leave, advance the round or show the final popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu_MultiplayerResults : MonoBehaviour {

    /// <summary>
    /// roundFinished is set true in Start and never cleared here; nextRound becomes true only when
    /// ShowMatchEndResult finds that another round remains.
    /// </summary>
    private bool roundFinished;
    private bool nextRound;
    private bool gameFinished;

    /// <summary>
    /// Screen state 0 has the same value as RESULTS_STATE_NONE, so both name the starting case in
    /// Update's switch.
    /// </summary>
    const int SCREEN_STATE_WAITING_PLAYER2 = 0;
    const int SCREEN_STATE_SHOWING_ROUND_RESULTS = 1;

    /// <summary>
    /// m_iResultsState selects the step Update runs next, and m_fResultsDelay is the number of
    /// seconds until that step; while the delay is zero or less the machine stays paused until
    /// something sets a new positive delay.
    /// </summary>
    int m_iResultsState;
    int m_iNextState;
    float m_fResultsDelay;

    const int RESULTS_STATE_NONE = 0;
    const int RESULTS_STATE_PLAYER1_TIME_LEFT = 1;
    const int RESULTS_STATE_PLAYER1_LIVES_BONUS = 2;
    const int RESULTS_STATE_PLAYER2_TIME_LEFT = 3;
    const int RESULTS_STATE_PLAYER2_LIVES_BONUS = 4;
    const int RESULTS_STATE_AWARD_TOKEN = 5;
    const int RESULTS_STATE_SHOW_ROUND_WINNER = 6;
    const int RESULTS_STATE_SHOW_GAME_WINNER = 7;
    const int RESULTS_STATE_SHOW_ROUND_DRAW = 8;
    const int RESULTS_STATE_SHOW_GAME_DRAW = 9;
    const int RESULTS_STATE_WINNER_TIMEOUT = 10;

    public Menu_PlayerScore player1Panel;
    public Menu_PlayerScore player2Panel;
    public Menu_PlayerProfile player1Profile;
    public Menu_PlayerProfile player2Profile;
    public Text subjectText;
    public Text winnerText;
    public Text roundWinnerText;

    public GameObject panelOverlay;
    public Text panelPlayerName;

    public GameObject roundStatus;
    public GameObject roundNumberObject;

    private bool gameTimedOut;

    /// <summary>
    /// Slot (0 or 1) of the match winner, set by ShowMatchEndResult and read when the win popup is
    /// built.
    /// </summary>
    int m_iWinnerIndex;

    // Use this for initialization
    void Start()
    {
        if(MusicPlayer.Instance != null){
            MusicPlayer.Instance.PlayFrontendMusic(true);
        }
        panelOverlay.SetActive(true);

        FrameworkOverlay.AdService m_AdService = CoreFramework.GlobalDirector.Service<FrameworkOverlay.AdService>();
        m_AdService.HideBanner();

        gameTimedOut = false;
        transform.Find("Button_Back").gameObject.SetActive(false);
        transform.Find("Button_Next").gameObject.SetActive(false);
        transform.Find("Button_Next_TimeOut").gameObject.SetActive(false);
        gameFinished = false;

        Transform panelScoringDetails = transform.Find("ScoringDetails");

        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();
        // m_iRoundNumber is zero-based, so a stored 1 shows as round 2.
        int roundDisplayNumber = game.m_iRoundNumber + 1;

        subjectText.text = game.GetCurrentSubject();
        panelScoringDetails.Find("Header").Find("HeaderText").GetComponent<Text>().text = roundDisplayNumber.ToString();

        panelScoringDetails.Find("RoundPanel").Find("RoundNumber").Find("RoundText").GetComponent<Text>().text = roundDisplayNumber.ToString();

        // The first step runs after 2 seconds; the timeout checks below may replace this state so
        // that step shows only the timeout button.
        m_iResultsState = SCREEN_STATE_WAITING_PLAYER2;
        m_fResultsDelay = 2.0f;

        player1Panel.Init();
        player2Panel.Init();

        player1Profile.Init();
        player2Profile.Init();

        //Show Past Rounds
        if (roundDisplayNumber > 1){

            // Tokens for rounds already played appear without animation, so with display round 3
            // the loop covers rounds 0 and 1. A winner value other than 1 or 2 adds a loss marker
            // to both profiles.
            for(int i=0;i<(roundDisplayNumber-1);i++){
                int winner =  game.WhoWonRound(i);
                if(winner == 1){
                    player1Profile.AddToken(true);
                } else if(winner == 2){
                    player2Profile.AddToken(true);
                } else {
                    player1Profile.AddToken(true, false);
                    player2Profile.AddToken(true, false);
                }
            }
        
        }
    
        roundFinished = true;
        nextRound = false;
        gameFinished = false;

        int profileIndex = 0;
        int opponentIndex = 1;
        // Works out which game slot holds the local player by comparing PlayFab IDs; the local
        // picture goes into that slot's image and the opponent's picture into the other.
        if (game.m_sPlayerPlayfabIds[0] != playfabManager.Instance.PlayFabId)
        {
            profileIndex = 1;
            opponentIndex = 0;
        }

        Sprite srprite1 = socialManager.Instance.GetMyProfilePic();
        Sprite sprite2 = socialManager.Instance.GetOpponentProfilePic(game.m_bFriendChallenge, game.m_FacebookIDs[opponentIndex], game.m_sPlayerPlayfabIds[opponentIndex] , game.m_iPlayerPics[opponentIndex]);

        if (profileIndex == 0)
        {
            if (srprite1)
                panelScoringDetails.Find("RoundPanel").Find("Profile_Pic_1").GetComponent<Image>().sprite = srprite1;

            // With the local player in slot 0, the opponent picture is applied only once slot 1
            // has a PlayFab ID, so the default image stays while no opponent is assigned.
            if (game.m_sPlayerPlayfabIds[1] != string.Empty)
                if (sprite2)
                    panelScoringDetails.Find("RoundPanel").Find("Profile_Pic_2").GetComponent<Image>().sprite = sprite2;
        }
        else
        {
            if (srprite1)
                panelScoringDetails.Find("RoundPanel").Find("Profile_Pic_2").GetComponent<Image>().sprite = srprite1;

            if (sprite2)
                panelScoringDetails.Find("RoundPanel").Find("Profile_Pic_1").GetComponent<Image>().sprite = sprite2;
        }

        //Show correct UI based on the CURRENT scores.
        if (!player1Panel.HasScore() && player1Panel.TimeRunOut())
        {

            //Player 1 Has Time Out
            player1Panel.ShowWaitingPanel();
            player1Panel.ShowTimedOut();

            if (player2Panel.HasScore())
            {
                player2Panel.ShowTimeRunOutWin();
            }

            // A player with no score whose time ran out forfeits. The state jumps to the timeout
            // step, so after the starting delay Update only shows the timeout Next button and
            // skips the score countdowns.
            m_iResultsState = RESULTS_STATE_WINNER_TIMEOUT;
            gameTimedOut = true;

        }

        if (!player2Panel.HasScore() && player2Panel.TimeRunOut())
        {
            //Player 2 Has Time Out
            player2Panel.ShowWaitingPanel();
            player2Panel.ShowTimedOut();

            if (player1Panel.HasScore())
            {
                player1Panel.ShowTimeRunOutWin();
            }

            m_iResultsState = RESULTS_STATE_WINNER_TIMEOUT;
            gameTimedOut = true;
        }


        if (!player1Panel.HasScore() && !player2Panel.HasScore())
        {
            player1Panel.ShowWaitingPanel();
            player2Panel.ShowWaitingPanel();
        }
    }

    /// <summary>
    /// Decides the round token from both totals, with any panel whose score type is negative
    /// counted as 0. For example, totals 1200 and 900 with score types -2 and 0 are compared as 0
    /// against 900, so player 2 gets the token. A draw adds a loss-marked token to both profiles,
    /// which GetRoundsWon still counts. Every branch sets the award state with a half-second delay,
    /// after which Update calls ShowRoundEndResult.
    /// </summary>
    void AwardToken()
    {
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

        panelOverlay.SetActive(false);

        int p1Score = player1Panel.GetTotalScore();
        if (player1Panel.GetScoreType() < 0)
        {
            p1Score = 0;
        }
        int p2Score = player2Panel.GetTotalScore();
        if (player2Panel.GetScoreType() < 0)
        {
            p2Score = 0;
        }

        if (p1Score > p2Score)
        {
            player1Profile.AddToken(false);
            m_iResultsState = RESULTS_STATE_AWARD_TOKEN;
            m_fResultsDelay = 0.5f;
            panelPlayerName.text = game.m_sPlayerNames [0];
        }
        else if (p1Score < p2Score)
        {
            player2Profile.AddToken(false);
            m_iResultsState = RESULTS_STATE_AWARD_TOKEN;
            m_fResultsDelay = 0.5f;
            panelPlayerName.text = game.m_sPlayerNames [1];
        }
        else
        {
            player1Profile.AddToken(false, false);
            player2Profile.AddToken(false, false);
            m_iResultsState = RESULTS_STATE_AWARD_TOKEN;
            m_fResultsDelay = 0.5f;
        }

        AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_NEW_LEVEL_UNLOCKED, false);
    }

    // Update is called once per frame
    void Update()
    {
        // A step fires only on the frame the delay crosses below zero. The delay then stays
        // negative, so each step runs once until a new delay is set. From 2.0 seconds at 60 frames
        // per second this takes about 120 frames.
        if (m_fResultsDelay > 0.0f)
        {
            m_fResultsDelay -= Time.deltaTime;

            if (m_fResultsDelay < 0.0f)
            {
                switch (m_iResultsState)
                {
                    case SCREEN_STATE_WAITING_PLAYER2:
                        // A non-negative score type marks a panel with a score to animate. Player
                        // 1's countdowns run first, and ResultStateFinished restarts the timer as
                        // each one ends.
                        if (player1Panel.GetScoreType() >= 0)
                        {
                            m_iResultsState = RESULTS_STATE_PLAYER1_TIME_LEFT;
                            player1Panel.StartTimeLeftCountdown(ResultStateFinished);
                        }
                        else if (player2Panel.GetScoreType() >= 0)
                        {
                            m_iResultsState = RESULTS_STATE_PLAYER2_TIME_LEFT;
                            player2Panel.StartTimeLeftCountdown(ResultStateFinished);
                        }
                        else if (player1Panel.HasScore() && player2Panel.HasScore())
                        {
                            // Both players have scores but neither has a non-negative type, so the
                            // countdowns are skipped and a tiny delay makes the next frame go
                            // straight to AwardToken.
                            m_iResultsState = RESULTS_STATE_PLAYER2_LIVES_BONUS;
                            m_fResultsDelay = 0.00001f;
                        }
                        else
                        {
                            // There is no score to show yet, so the waiting panels and the Back
                            // button appear. No delay is set, so the state machine stops here.
                            if (!player1Panel.HasScore())
                                player1Panel.ShowWaitingPanel();
                            if (!player2Panel.HasScore())
                                player2Panel.ShowWaitingPanel();
                            transform.Find("Button_Back").gameObject.SetActive(true);
                        }
                        break;
                    case RESULTS_STATE_PLAYER1_TIME_LEFT:

                        m_iResultsState = RESULTS_STATE_PLAYER1_LIVES_BONUS;
                        player1Panel.StartLivesCountdown(ResultStateFinished);
                        break;
                    case RESULTS_STATE_PLAYER1_LIVES_BONUS:
                        // A score type of -1 for player 2 counts as still waiting. Any other
                        // negative type goes straight to AwardToken, where player 2 is counted as
                        // 0.
                        if (player2Panel.GetScoreType() >= 0)
                        {
                            m_iResultsState = RESULTS_STATE_PLAYER2_TIME_LEFT;
                            player2Panel.StartTimeLeftCountdown(ResultStateFinished);
                        }
                        else if (player2Panel.GetScoreType() != -1)
                        {
                            //Player 2 Lost, award token to Player 1
                            AwardToken();
                        }
                        else
                        {
                            //Player 2 Waiting
                            player2Panel.ShowWaitingPanel();
                            transform.Find("Button_Back").gameObject.SetActive(true);
                        }
                        break;
                    case RESULTS_STATE_PLAYER2_TIME_LEFT:
                        m_iResultsState = RESULTS_STATE_PLAYER2_LIVES_BONUS;
                        player2Panel.StartLivesCountdown(ResultStateFinished);
                        break;

                    case RESULTS_STATE_PLAYER2_LIVES_BONUS:
                        // Reached after player 2's lives count or directly from the waiting step.
                        // The token is awarded if player 1 has a score or a type other than -1.
                        // Otherwise player 1's waiting panel and the Back button show and the
                        // machine stops.
                        if (player1Panel.HasScore() || player1Panel.GetScoreType() != -1)
                        {
                            //Award token
                            AwardToken();
                        }
                        else
                        {
                            //Player 1 Waiting
                            player1Panel.ShowWaitingPanel();
                            transform.Find("Button_Back").gameObject.SetActive(true);
                        }
                        break;
                    case RESULTS_STATE_AWARD_TOKEN:
                        //Display Round Winner
                        ShowRoundEndResult();
                        break;
                    case RESULTS_STATE_SHOW_ROUND_WINNER:
                    case RESULTS_STATE_SHOW_ROUND_DRAW:
                        //End of Match?
                        ShowMatchEndResult();
                        break;
                    case RESULTS_STATE_SHOW_GAME_WINNER:
                        {
                            // The winner's picture is the local profile picture when the winning
                            // slot's PlayFab ID matches the signed-in player. Otherwise it comes
                            // from the opponent lookup using that slot's Facebook ID, PlayFab ID
                            // and picture index.
                            multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

                            Sprite profilePic = null;
                            if (game.m_sPlayerPlayfabIds[m_iWinnerIndex] == playfabManager.Instance.PlayFabId)
                            {
                                profilePic = socialManager.Instance.GetMyProfilePic();

                            }
                            else
                            {
                                profilePic = socialManager.Instance.GetOpponentProfilePic(game.m_bFriendChallenge, game.m_FacebookIDs[m_iWinnerIndex], game.m_sPlayerPlayfabIds[m_iWinnerIndex], game.m_iPlayerPics[m_iWinnerIndex]);
                            }

                            popupManager.Instance.PopupWinMPGame(profilePic, game.m_sPlayerNames[m_iWinnerIndex]);
                        }
                        break;
                    case RESULTS_STATE_SHOW_GAME_DRAW:
                        {
                            popupManager.Instance.PopupDrawMPGame();
                        }
                        break;

                    case RESULTS_STATE_WINNER_TIMEOUT:
                        {
                            // The timeout state is set in Start; this button's handler,
                            // ButtonClicked, then shows a win popup or a forfeit popup.
                            transform.Find("Button_Next_TimeOut").gameObject.SetActive(true);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Ends the match after the third round (m_iRoundNumber 2) or once either profile shows two
    /// tokens. Draw markers count as tokens, so a draw followed by a win gives that player 2. For
    /// example, tokens 2 and 1 make slot 0 the winner, and after 0.01 seconds Update shows the win
    /// popup. Otherwise it sets nextRound and enables Next and Back.
    /// </summary>
    public void ShowMatchEndResult()
    {
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

        int p1Score = player1Panel.GetTotalScore();
        int p2Score = player2Panel.GetTotalScore();

        int p1RoundsWon = player1Profile.GetRoundsWon();
        int p2RoundsWon = player2Profile.GetRoundsWon();

        if (game.m_iRoundNumber == 2 || p1RoundsWon == 2 || p2RoundsWon == 2)
        {
            // This was the last round, find out who won
            if (p1RoundsWon > p2RoundsWon)
            {
                winnerText.text = game.m_sPlayerNames[0];
                panelPlayerName.text = game.m_sPlayerNames[0];
                m_iResultsState = RESULTS_STATE_SHOW_GAME_WINNER;
                m_fResultsDelay = 0.01f;
                m_iWinnerIndex = 0;
            }
            else if (p2RoundsWon > p1RoundsWon)
            {
                winnerText.text = game.m_sPlayerNames[1];
                panelPlayerName.text = game.m_sPlayerNames[1];
                m_iResultsState = RESULTS_STATE_SHOW_GAME_WINNER;
                m_fResultsDelay = 0.01f;
                m_iWinnerIndex = 1;
            }
            else
            {
                m_iResultsState = RESULTS_STATE_SHOW_GAME_DRAW;
                m_fResultsDelay = 0.01f;
            }

            AudioManager.Instance.PlayClip(AudioManager.AUDIO_CLIP_LEVEL_WON, false);
        }
        else
        {
            nextRound = true;
            transform.Find("Button_Next").gameObject.SetActive(true);
            transform.Find("Button_Back").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the round-win or draw animation by comparing the two panel totals; after a 3-second
    /// delay Update passes to ShowMatchEndResult. The totals are compared as reported here, without
    /// the negative-type zeroing done in AwardToken.
    /// </summary>
    public void ShowRoundEndResult()
    {
        multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

        panelOverlay.SetActive(false);

        int p1Score = player1Panel.GetTotalScore();
        int p2Score = player2Panel.GetTotalScore();

        int p1RoundsWon = player1Profile.GetRoundsWon();
        int p2RoundsWon = player2Profile.GetRoundsWon();

        if (p1Score > p2Score)
        {
            this.transform.GetComponent<Animator>().Play("MultiplayerResults_P1WinRound");
            roundWinnerText.text = game.m_sPlayerNames[0];
            panelPlayerName.text = game.m_sPlayerNames[0];
            m_iResultsState = RESULTS_STATE_SHOW_ROUND_WINNER;
        }
        else if (p1Score < p2Score)
        {
            this.transform.GetComponent<Animator>().Play("MultiplayerResults_P2WinRound");
            roundWinnerText.text = game.m_sPlayerNames[1];
            panelPlayerName.text = game.m_sPlayerNames[1];
            m_iResultsState = RESULTS_STATE_SHOW_ROUND_WINNER;
        }
        else
        {
            this.transform.GetComponent<Animator>().Play("MultiplayerResults_GameDraw");
            m_iResultsState = RESULTS_STATE_SHOW_ROUND_DRAW;
        }

        m_fResultsDelay = 3.0f;
    }


    /// <summary>
    /// Completion callback handed to the panel countdowns; the 1-second delay makes Update advance
    /// m_iResultsState after the animation.
    /// </summary>
    public void ResultStateFinished()
    {
        m_fResultsDelay = 1.0f;
    }

    public void BackClicked()
    {
        // Results are marked as seen only once ShowMatchEndResult has set nextRound; leaving
        // earlier keeps m_iSeenResults unchanged.
        if (roundFinished && nextRound)
        {
            multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();
            game.m_iSeenResults = 1;
        }

        SceneManager.LoadScene("Menu_MultiplayerOnline");
    }

    /// <summary>
    /// Shared handler for the Next buttons. After a timeout it shows the local player's win popup
    /// if their slot has a score, or the forfeit popup if not. roundFinished is true from Start on
    /// and gameFinished is never set true in this class, so the second branch returns to the online
    /// menu whenever no next round is pending. The last branch advances the round before opening
    /// the next question popup.
    /// </summary>
    public void ButtonClicked()
    {
        if (gameTimedOut)
        {
            multiplayerGameData game = saveDataManager.Instance.multiplayerData.GetCurrentGame();

            int profileIndex = 0;
            int opponentIndex = 1;
            if (game.m_sPlayerPlayfabIds[0] != playfabManager.Instance.PlayFabId)
            {
                profileIndex = 1;
                opponentIndex = 0;
            }

            Sprite profilePic = null;
            profilePic = socialManager.Instance.GetMyProfilePic();

            if ((profileIndex == 0 && player1Panel.HasScore()) || (profileIndex == 1 && player2Panel.HasScore()))
            {
                popupManager.Instance.PopupWinMPGame(profilePic, game.m_sPlayerNames[profileIndex]);
            }
            else
            {

                popupManager.Instance.PopupLoseMPGame(profilePic, game.m_sPlayerNames[profileIndex], "You forfeited the game because you didn't play your round on time.");
            }

        }
        else if ((roundFinished && !nextRound) || gameFinished)
        {
            SceneManager.LoadScene("Menu_MultiplayerOnline");
        }
        else
        {
            if (nextRound)
            {
                saveDataManager.Instance.multiplayerData.IncrementRound();
            }
            //Show Country next question is on.
            popupManager.Instance.PopupListStart();
        }
    }
}
