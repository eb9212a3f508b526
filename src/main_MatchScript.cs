/*
 * Runs the matching game. Start sets up the match panel, HUD and timer, and Update ends the game
 * as lost when the timer runs out. SubmitClicked scores the five tiles and sends the HUD into its
 * correct or incorrect check. SortInteraction, which the panel hands to each tile, clears the
 * submitted flag when a tile is dropped, so the player can submit again.
 */
using UnityEngine;

public class main_MatchScript : gameMainScript
{
	public const int GAME_STATE_RUNNING = 1;
	public const int GAME_STATE_WON	= 2;
	public const int GAME_STATE_LOST = 3;

	private matchPanelScript m_pWordPanel;
	private ceremonyManager_Script m_pCeremonyManager;

	private int m_iGameState;
	bool m_bSubmitPressed;

    public override void Start()
	{
		base.Start();

		globals.debug_level_type = "match";
		m_GameType = "match";
		m_iGameType = 0;
		// The level result defaults to 2; only a full match in SubmitClicked sets it to 1.
		globals.level_EndState = 2;


		m_iGameState = GAME_STATE_RUNNING;
		m_bSubmitPressed = false;

		// The panel is registered and initialised before the HUD, because hudScript.Init disables
		// the tiles of the game's word panel.
		m_pWordPanel = GameObject.Find("MatchPanel") .GetComponent<matchPanelScript>();
		SetBasePanel(m_pWordPanel);
		m_pWordPanel.Init();

		m_pCeremonyManager = GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>();

		m_pHud = GameObject.Find ("HUD").GetComponent<hudScript>();
		m_pHud.Init (this);

		m_pGameTimer = GameTimer.GetComponent<timerBarScript>();
		m_pGameTimer.Init (GameTimer);
		m_pGameTimer.SetTime(globals.GAME_TIME);
    }

    private bool HintCallback()
    {
		return true;
    }

	private void EndGameCallback()
	{
		
	}

    private void Update()
    {
		switch (m_iGameState)
		{
		// Only a running game can run out of time, and the state change keeps the ceremony from
		// starting twice.
		case GAME_STATE_RUNNING:
			if (m_pGameTimer.Finished())
			{
				m_iGameState = GAME_STATE_LOST;
				GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>().RunCeremony_GameOver_NoTime(GameOverCeremonyFinished);
				m_pBasePanel.DisableTiles();
			}
			break;
		}
    }

	public override void SubmitClicked()
	{
		// Repeated submits are ignored until SortInteraction clears m_bSubmitPressed.
		if (m_iGameState != GAME_STATE_RUNNING || m_bSubmitPressed)
			return;
		m_pBasePanel.DisableTiles();
		m_bSubmitPressed = true;
		int NumCorrect = m_pWordPanel.GetNumCorrect();
		if (NumCorrect == 5)
		{
			m_iGameState = GAME_STATE_WON;
			m_pGameTimer.StopTimer();
			globals.level_EndState = 1;
			m_pHud.ShowCheckAnswersAnimationCorrect();
			WonGame();
		}
		else
		{
			string infoText = string.Empty;
			// The message gives the misplaced count as 5 minus NumCorrect; for example, 3 correct
			// gives "Just 2 are out of order!".
			switch (NumCorrect)
			{
			case 0:
				infoText = "All 5 are out of order!";
				break;
			case 1:
				infoText = "4 are out of order! 1 correct...";
				break;
			case 2:
				infoText = "3 are out of order! 2 correct...";
				break;
			case 3:
				infoText = "Just 2 are out of order! 3 are correct!";
				break;
			case 4:
				infoText = "Just 1 is out of order! 4 are correct!";
				break;
			}
			m_pHud.ShowCheckAnswersAnimationIncorrect(infoText);
		}
	}

	/// <summary>
	/// Beginning a drag resets tile colours. Ending one disables the hint icon and, only after a
	/// submit in a running game, returns the HUD to idle so submit is enabled again.
	/// </summary>
	public void SortInteraction(bool beginDrag)
	{
		if (beginDrag)
		{
			m_pWordPanel.SetTilesToIdle();
		}
		else
		{
			m_pHud.DisableHintIcon();
			if (m_iGameState != GAME_STATE_RUNNING || m_bSubmitPressed == false)
				return;
			m_bSubmitPressed = false;
			m_pHud.SetToIdle();
		}
	}
}
