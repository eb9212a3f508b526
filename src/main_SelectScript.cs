/*
 * Runs the "identify" round, where the player selects tiles on the word panel and wins only by
 * submitting exactly five selections that are all correct. Start connects the word panel, HUD and
 * timer. Update watches the timer and, if it runs out while the round is running, switches to the
 * lost state, starts the no-time game-over ceremony and disables the tiles. SubmitClicked checks
 * the selection count, then either records a win or reports how many picks are wrong. The next
 * tile press then calls SelectInteraction, which clears the submitted flag so another submit is
 * accepted; GameOver lets tiles refuse presses once the round has ended.
 */
using UnityEngine;
using UnityEngine.UI;


public class main_SelectScript : gameMainScript {

	private wordPanelScript m_pWordPanel;

	/// <summary>
	/// Holds one of the three GAME_STATE constants; submits, selection resets and the timer check
	/// act only while it equals GAME_STATE_RUNNING.
	/// </summary>
	private int m_iGameState;
	public const int GAME_STATE_RUNNING = 1;
	public const int GAME_STATE_WON = 2;
	public const int GAME_STATE_LOST = 3;

    /// <summary>
    /// Blocks repeated submits after a scored submit until SelectInteraction clears it on the next
    /// tile press.
    /// </summary>
    private bool m_bSubmitPressed;
    /// <summary>
    /// Set by HintCallback; SelectInteraction reads it to decide whether to disable the hint icon,
    /// then clears it.
    /// </summary>
    private bool m_bHintPressed;

    public override void Start()
    {
        base.Start();
        globals.debug_level_type = "identify";

        m_GameType = "identify";
        m_iGameType = 2;
		globals.level_EndState = 2;	// (fail) unless solved correctly or otherwise 

        m_iGameState = GAME_STATE_RUNNING;
        m_bSubmitPressed = false;
		m_bHintPressed = false;
		
        // The panel is kept here with its own type, for the selection counts, and also registered
        // as the base panel, through which DisableTiles is called.
        m_pWordPanel = GameObject.Find("WordPanel").GetComponent<wordPanelScript>();
        SetBasePanel(m_pWordPanel);
        m_pWordPanel.Init();

        m_pHud = GameObject.Find("HUD").GetComponent<hudScript>();
        m_pHud.Init(this);

        m_pGameTimer = GameTimer.GetComponent<timerBarScript>();
        m_pGameTimer.Init(GameTimer);
        m_pGameTimer.SetTime(globals.GAME_TIME);
    }

    public override bool HintCallback()
	{
        m_bHintPressed = true;
		return true; //extend timer
    }

    private void EndGameCallback()
    {
    }

    // Update is called once per frame
    void Update () {

        switch (m_iGameState)
        {
            case GAME_STATE_RUNNING:

                // Checked every frame, but only while running; the state change below keeps the
                // ceremony from starting more than once.
                if (m_pGameTimer.Finished())
                {
                    bool correctAnswerSelected = false;
                    if (correctAnswerSelected)
                    {
                        m_iGameState = GAME_STATE_WON;
                    }
                    else
                    {
                        m_iGameState = GAME_STATE_LOST;
                    }


                    GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>().RunCeremony_GameOver_NoTime(GameOverCeremonyFinished);
                    // Tiles are disabled so nothing can be selected once time has run out.
                    m_pBasePanel.DisableTiles();
                }

                break;
            case GAME_STATE_WON:

                break;
            case GAME_STATE_LOST:

                break;
        }
    }

    public override void SubmitClicked()
    {
        // Ignores the press once the round has ended, or while an incorrect result is still shown
        // and no tile has been pressed since.
        if (m_iGameState != GAME_STATE_RUNNING || m_bSubmitPressed)
        {
            return;
        }

        int iSelected = m_pWordPanel.GetNumSelected();
        // Exactly five selections are required; for example, 3 selected gives "You need to select
        // 5" and 7 gives "You can only select 5". The submitted flag is left unset, and dismissing
        // the popup re-enables the submit button through InfoDismissed.
        if (iSelected != 5)
        {
            string reason = string.Empty;
            if (iSelected < 5)
            {
                reason = "You need to select 5";
            }
            else
            {
                reason = "You can only select 5";
            }
            popupManager.Instance.PopupNotification(reason, InfoDismissed);
            return;
        }

        m_pBasePanel.DisableTiles();
        m_bSubmitPressed = true;

        // Counts tiles that are both selected and correct, so with five selected the result is 0
        // to 5.
        int iNumCorrect = m_pWordPanel.GetNumCorrect();
        if (iNumCorrect == 5)
        {
            m_iGameState = GAME_STATE_WON;

            m_pGameTimer.StopTimer();

            globals.level_EndState = 1;	// level solved correctly
			m_pHud.ShowCheckAnswersAnimationCorrect();

            WonGame();
        }
        else
        {
            // The message gives 5 minus the number correct; for example, 3 correct gives "2 are
            // wrong!".
            string reason = string.Empty;
            if (iNumCorrect == 0)
            {
                reason = "All wrong! Oh no!";
            }
            else if (iNumCorrect == 1)
            {
                reason = "4 are wrong!";
            }
            else if (iNumCorrect == 2)
            {
                reason = "3 are wrong!";
            }
            else if (iNumCorrect == 3)
            {
                reason = "2 are wrong!";
            }
            else if (iNumCorrect == 4)
            {
                reason = "Just 1 is wrong!";
            }

            m_pHud.ShowCheckAnswersAnimationIncorrect(reason);
        }
    }

    public void InfoDismissed()
    {
        m_pHud.EnableSubmitButton();
    }

	public void SelectInteraction()
	{
        // Acts only on the first tile press after a scored submit; otherwise there is no result on
        // the HUD to clear.
        if (m_iGameState != GAME_STATE_RUNNING || !m_bSubmitPressed)
        {
            return;
        }

        if (!m_bHintPressed)
        {
            m_pHud.DisableHintIcon();
        }
        m_bSubmitPressed = false;

		// Resetting the HUD
		m_pHud.SetToIdle();

        m_bHintPressed = false;
    }

	public bool GameOver()
	{
		// Both the won and the lost state count as over; selectTileScript checks this before
		// toggling a tile.
		if (m_iGameState != GAME_STATE_RUNNING)
		{
			return true;	// game is over, do not allow any more clicks
		}
	
		return false;
	}
}
