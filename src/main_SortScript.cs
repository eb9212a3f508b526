using UnityEngine;
using UnityEngine.UI;

public class main_SortScript : gameMainScript {

    private sortPanelScript m_pWordPanel;

    private orderArrowsScript m_pArrows;

    public const int GAME_STATE_RUNNING = 1;
    public const int GAME_STATE_WON = 2;
    public const int GAME_STATE_LOST = 3;
    private int m_iGameState;

    private bool m_bSubmitPressed;

    /// <summary>
    /// Each row holds the number of moves in column 0. Columns 1 to 5 hold the 1-based item number
    /// in slots 1 to 5. Row 0 is the solved order, and rows are found by exact match on all five
    /// slots.
    /// </summary>
    public int[,] answer_lookup = new int[,]{
        { 0, 1, 2, 3, 4, 5 }, // solved
        { 1, 1, 2, 3, 5, 4 }, // Move 1 of the items
        { 1, 1, 2, 4, 3, 5 }, // Move 1 of the items
        { 1, 1, 2, 4, 5, 3 }, // Move 1 of the items
        { 1, 1, 2, 5, 3, 4 }, // Move 1 of the items
        { 2, 1, 2, 5, 4, 3 }, // Move 2 of the items
        { 1, 1, 3, 2, 4, 5 }, // Move 1 of the items
        { 2, 1, 3, 2, 5, 4 }, // Move 2 of the items
        { 1, 1, 3, 4, 2, 5 }, // Move 1 of the items
        { 1, 1, 3, 4, 5, 2 }, // Move 1 of the items
        { 2, 1, 3, 5, 2, 4 }, // Move 2 of the items
        { 2, 1, 3, 5, 4, 2 }, // Move 2 of the items
        { 1, 1, 4, 2, 3, 5 }, // Move 1 of the items
        { 2, 1, 4, 2, 5, 3 }, // Move 2 of the items
        { 2, 1, 4, 3, 2, 5 }, // Move 2 of the items
        { 2, 1, 4, 3, 5, 2 }, // Move 2 of the items
        { 2, 1, 4, 5, 2, 3 }, // Move 2 of the items
        { 2, 1, 4, 5, 3, 2 }, // Move 2 of the items
        { 1, 1, 5, 2, 3, 4 }, // Move 1 of the items
        { 2, 1, 5, 2, 4, 3 }, // Move 2 of the items
        { 2, 1, 5, 3, 2, 4 }, // Move 2 of the items
        { 2, 1, 5, 3, 4, 2 }, // Move 2 of the items
        { 2, 1, 5, 4, 2, 3 }, // Move 2 of the items
        { 3, 1, 5, 4, 3, 2 }, // Move 3 of the items
        { 1, 2, 1, 3, 4, 5 }, // Move 1 of the items
        { 2, 2, 1, 3, 5, 4 }, // Move 2 of the items
        { 2, 2, 1, 4, 3, 5 }, // Move 2 of the items
        { 2, 2, 1, 4, 5, 3 }, // Move 2 of the items
        { 2, 2, 1, 5, 3, 4 }, // Move 2 of the items
        { 3, 2, 1, 5, 4, 3 }, // Move 3 of the items
        { 1, 3, 1, 2, 4, 5 }, // Move 1 of the items
        { 2, 3, 1, 2, 5, 4 }, // Move 2 of the items
        { 2, 3, 1, 4, 2, 5 }, // Move 2 of the items
        { 2, 3, 1, 4, 5, 2 }, // Move 2 of the items
        { 2, 3, 1, 5, 2, 4 }, // Move 2 of the items
        { 3, 3, 1, 5, 4, 2 }, // Move 3 of the items
        { 1, 4, 1, 2, 3, 5 }, // Move 1 of the items
        { 2, 4, 1, 2, 5, 3 }, // Move 2 of the items
        { 2, 4, 1, 3, 2, 5 }, // Move 2 of the items
        { 2, 4, 1, 3, 5, 2 }, // Move 2 of the items
        { 2, 4, 1, 5, 2, 3 }, // Move 2 of the items
        { 3, 4, 1, 5, 3, 2 }, // Move 3 of the items
        { 1, 5, 1, 2, 3, 4 }, // Move 1 of the items
        { 2, 5, 1, 2, 4, 3 }, // Move 2 of the items
        { 2, 5, 1, 3, 2, 4 }, // Move 2 of the items
        { 2, 5, 1, 3, 4, 2 }, // Move 2 of the items
        { 2, 5, 1, 4, 2, 3 }, // Move 2 of the items
        { 3, 5, 1, 4, 3, 2 }, // Move 3 of the items
        { 1, 2, 3, 1, 4, 5 }, // Move 1 of the items
        { 2, 2, 3, 1, 5, 4 }, // Move 2 of the items
        { 2, 2, 4, 1, 3, 5 }, // Move 2 of the items
        { 2, 2, 4, 1, 5, 3 }, // Move 2 of the items
        { 2, 2, 5, 1, 3, 4 }, // Move 2 of the items
        { 3, 2, 5, 1, 4, 3 }, // Move 3 of the items
        { 2, 3, 2, 1, 4, 5 }, // Move 2 of the items
        { 3, 3, 2, 1, 5, 4 }, // Move 3 of the items
        { 2, 3, 4, 1, 2, 5 }, // Move 2 of the items
        { 2, 3, 4, 1, 5, 2 }, // Move 2 of the items
        { 2, 3, 5, 1, 2, 4 }, // Move 2 of the items
        { 3, 3, 5, 1, 4, 2 }, // Move 3 of the items
        { 2, 4, 2, 1, 3, 5 }, // Move 2 of the items
        { 3, 4, 2, 1, 5, 3 }, // Move 3 of the items
        { 2, 4, 3, 1, 2, 5 }, // Move 2 of the items
        { 3, 4, 3, 1, 5, 2 }, // Move 3 of the items
        { 2, 4, 5, 1, 2, 3 }, // Move 2 of the items
        { 2, 5, 2, 1, 3, 4 }, // Move 2 of the items
        { 3, 5, 2, 1, 4, 3 }, // Move 3 of the items
        { 2, 5, 3, 1, 2, 4 }, // Move 2 of the items
        { 3, 5, 3, 1, 4, 2 }, // Move 3 of the items
        { 2, 5, 4, 1, 2, 3 }, // Move 2 of the items
        { 3, 5, 4, 1, 3, 2 }, // Move 3 of the items
        { 1, 2, 3, 4, 1, 5 }, // Move 1 of the items
        { 2, 2, 3, 5, 1, 4 }, // Move 2 of the items
        { 2, 2, 4, 3, 1, 5 }, // Move 2 of the items
        { 2, 2, 4, 5, 1, 3 }, // Move 2 of the items
        { 2, 2, 5, 3, 1, 4 }, // Move 2 of the items
        { 3, 2, 5, 4, 1, 3 }, // Move 3 of the items
        { 2, 3, 2, 4, 1, 5 }, // Move 2 of the items
        { 3, 3, 2, 5, 1, 4 }, // Move 3 of the items
        { 2, 3, 4, 2, 1, 5 }, // Move 2 of the items
        { 2, 3, 4, 5, 1, 2 }, // Move 2 of the items
        { 3, 3, 5, 2, 1, 4 }, // Move 3 of the items
        { 3, 3, 5, 4, 1, 2 }, // Move 3 of the items
        { 2, 4, 2, 3, 1, 5 }, // Move 2 of the items
        { 3, 4, 2, 5, 1, 3 }, // Move 3 of the items
        { 3, 4, 3, 2, 1, 5 }, // Move 3 of the items
        { 3, 4, 3, 5, 1, 2 }, // Move 3 of the items
        { 3, 4, 5, 2, 1, 3 }, // Move 3 of the items
        { 3, 4, 5, 3, 1, 2 }, // Move 3 of the items
        { 2, 5, 2, 3, 1, 4 }, // Move 2 of the items
        { 3, 5, 2, 4, 1, 3 }, // Move 3 of the items
        { 3, 5, 3, 2, 1, 4 }, // Move 3 of the items
        { 3, 5, 3, 4, 1, 2 }, // Move 3 of the items
        { 3, 5, 4, 2, 1, 3 }, // Move 3 of the items
        { 3, 5, 4, 3, 1, 2 }, // Move 3 of the items
        { 1, 2, 3, 4, 5, 1 }, // Move 1 of the items
        { 2, 2, 3, 5, 4, 1 }, // Move 2 of the items
        { 2, 2, 4, 3, 5, 1 }, // Move 2 of the items
        { 2, 2, 4, 5, 3, 1 }, // Move 2 of the items
        { 2, 2, 5, 3, 4, 1 }, // Move 2 of the items
        { 3, 2, 5, 4, 3, 1 }, // Move 3 of the items
        { 2, 3, 2, 4, 5, 1 }, // Move 2 of the items
        { 3, 3, 2, 5, 4, 1 }, // Move 3 of the items
        { 2, 3, 4, 2, 5, 1 }, // Move 2 of the items
        { 2, 3, 4, 5, 2, 1 }, // Move 2 of the items
        { 3, 3, 5, 2, 4, 1 }, // Move 3 of the items
        { 3, 3, 5, 4, 2, 1 }, // Move 3 of the items
        { 2, 4, 2, 3, 5, 1 }, // Move 2 of the items
        { 3, 4, 2, 5, 3, 1 }, // Move 3 of the items
        { 3, 4, 3, 2, 5, 1 }, // Move 3 of the items
        { 3, 4, 3, 5, 2, 1 }, // Move 3 of the items
        { 3, 4, 5, 2, 3, 1 }, // Move 3 of the items
        { 3, 4, 5, 3, 2, 1 }, // Move 3 of the items
        { 2, 5, 2, 3, 4, 1 }, // Move 2 of the items
        { 3, 5, 2, 4, 3, 1 }, // Move 3 of the items
        { 3, 5, 3, 2, 4, 1 }, // Move 3 of the items
        { 3, 5, 3, 4, 2, 1 }, // Move 3 of the items
        { 3, 5, 4, 2, 3, 1 }, // Move 3 of the items
        { 3, 4, 5, 1, 3, 2 }, // Move 3 of the items
        { 4, 5, 4, 3, 2, 1 }, // Move 4 of the items
};

    public override void Start()
    {
        base.Start();
        // A value of 2 marks the level as failed by default. Only a correct submit changes it to
        // 1.
        globals.level_EndState = 2; //unless a correct answer is given this will microgame wont pass

        globals.debug_level_type = "sort";
        m_GameType = "sort";
        m_iGameType = 1;//SORT game type
        m_iGameState = GAME_STATE_RUNNING;

        m_bSubmitPressed = false;

        m_pWordPanel = GameObject.Find("SortPanel").GetComponent<sortPanelScript>();
        SetBasePanel(m_pWordPanel);
        m_pWordPanel.Init();

        m_pArrows = GameObject.Find("OrderArrows").GetComponent<orderArrowsScript>();
        m_pArrows.Init(globals.currentLevelDetail.ordercue);

        m_pHud = GameObject.Find("HUD").GetComponent<hudScript>();
        m_pHud.Init(this);

        m_pGameTimer = GameTimer.GetComponent<timerBarScript>();
        m_pGameTimer.Init(GameTimer);
        m_pGameTimer.SetTime(globals.GAME_TIME);
    }

    private bool HintCallback()
	{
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

                // Unity's object truth test guards against a missing or destroyed timer before it
                // is queried.
                if (m_pGameTimer && m_pGameTimer.Finished())
                {
                    m_iGameState = GAME_STATE_LOST;

                    GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>().RunCeremony_GameOver_NoTime(GameOverCeremonyFinished);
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
        // Submit is ignored once the round is over. After a wrong submit it is also ignored until
        // the next drag, because SortInteraction clears the flag.
        if (m_iGameState != GAME_STATE_RUNNING || m_bSubmitPressed)
        {
            return;
        }
		
        // Tiles are locked and the flag is set before scoring, so a repeated press cannot score
        // twice.
        m_pBasePanel.DisableTiles();
        m_bSubmitPressed = true;

        // The count is the number of tiles already in their proper slot. The message gives 5 minus
        // that count as misplaced.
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
            string reason = string.Empty;
            if (iNumCorrect == 0)
            {
                reason = "All 5 are in the wrong position!";
            }
            else if (iNumCorrect == 1)
            {
                reason = "4 are in the wrong position";
            }
            else if (iNumCorrect == 2)
            {
                reason = "3 are in the wrong position...";
            }
            else if (iNumCorrect == 3)
            {
                reason = "2 are in the wrong position!";
            }
            else if (iNumCorrect == 4)
            {
                reason = "1 is in the wrong position!";
            }

            // This stays 0 if no row in the table matches the current order.
            int num_to_fix = 0;// number of moves to make this level correct. 

            // Length on a 2D array counts every element, so dividing by the 6 columns gives the
            // number of rows.
            for (int n = 0; n < (answer_lookup.Length / 6); n++)
            {
                int match = 1;
                // Slot orders are 0-based and the table is 1-based, hence the +1. For example, the
                // order 1,0,2,3,4 becomes 2,1,3,4,5, which matches a row with 1 move.
                if (answer_lookup[n, 1] != m_pWordPanel.getTileOrderAtSlot(0) + 1)
                {
                    match = 0;
                }
                if (answer_lookup[n, 2] != m_pWordPanel.getTileOrderAtSlot(1) + 1)
                {
                    match = 0;
                }
                if (answer_lookup[n, 3] != m_pWordPanel.getTileOrderAtSlot(2) + 1)
                {
                    match = 0;
                }
                if (answer_lookup[n, 4] != m_pWordPanel.getTileOrderAtSlot(3) + 1)
                {
                    match = 0;
                }
                if (answer_lookup[n, 5] != m_pWordPanel.getTileOrderAtSlot(4) + 1)
                {
                    match = 0;
                }
                if (match == 1)
                {
                    num_to_fix = answer_lookup[n, 0];
                    break;
                }
            }

            // The move count is appended to the position message. For example: "1 is in the wrong
            // position! Move 1 items to fix."
            reason = reason + " Move " + num_to_fix.ToString() + " items to fix.";

            m_pHud.ShowCheckAnswersAnimationIncorrect(reason);
        }
    }

    public void SortInteraction(bool beginDrag)
    {
        // Only the first drag after a wrong submit does anything. It clears the answer colours and
        // returns the HUD to idle.
        if (m_iGameState != GAME_STATE_RUNNING || !m_bSubmitPressed)
        {
            return;
        }

        m_bSubmitPressed = false;

        // Resetting the HUD
        m_pWordPanel.ResetTileColours();
        m_pHud.DisableHintIcon();
        m_pHud.SetToIdle();
    }
}
