/*
 * Drives the in-game HUD as a small state machine. Init wires the question text, hint icon, submit
 * button and life panel to a gameMainScript. Each state change then plays a named Animator clip,
 * and Update polls HasAnimFinished to run that state's follow-up and drop back to STATE_IDLE. The
 * game script calls in through ShowCheckAnswersAnimationCorrect/Incorrect, SubtractLife and
 * AwardBonusLives, and the buttons call back into it through SubmitClicked, HintClicked and
 * ExitClicked. Clip events call the AnimationEvent_ methods to reveal tiles and lives.
 */
using CoreFramework;
using FrameworkOverlay;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class hudScript : MonoBehaviour
{
	/// <summary>
	/// Only INTRO, OUTRO, SHOWING_HINT and the two CHECKING states start a clip in SetState; the
	/// other states just record the value.
	/// </summary>
	public const int STATE_INACTIVE = 0;
	public const int STATE_INTRO = 1;
	public const int STATE_OUTRO = 2;
	public const int STATE_CHECKING_ANSWERS_CORRECT = 4;
	public const int STATE_CHECKING_ANSWERS_INCORRECT = 5;
	public const int STATE_SHOWING_HINT = 6;
	public const int STATE_IDLE = 7;
	public const int STATE_GAME_OVER = 8;

	private lifePanelScript m_pLifePanel;
	private Text m_InfoText;
	private Text m_HintsText;
	private bool m_bHintDisabled;
	private int m_iEndGameState;
	private float m_fEndGameTimer;

	private ceremonyManager_Script m_pCeremonyManager;
	private tilePanelScript m_pWordPanel;
	private HUD_HintIconScript m_pHintButton;
	private gameMainScript m_pGameMain;

	private string m_sAnimName;
	private int m_iState;
	private bool m_bAnimating;
	private bool m_bExitDisabled;

	private void Start()
	{
	}

	/// <summary>
	/// Must run before Update can do anything, because m_iState stays 0 until SetState(STATE_INTRO)
	/// here, and 0 matches no case in Update. Tiles start disabled, and Update's intro branch
	/// re-enables them once the Intro clip ends.
	/// </summary>
	public void Init(gameMainScript pGameMain)
	{
		m_bExitDisabled = false;

		m_pGameMain = pGameMain;
		m_pWordPanel = m_pGameMain.GetWordPanel();
		m_pCeremonyManager = GameObject.Find ("CeremonyManager").GetComponent<ceremonyManager_Script>();

		string strGameType = m_pGameMain.GetGameType();

		// GameObject.Find returns only active objects, so all three game-type objects must be
		// active when this runs. An unrecognised type leaves all three as they are.
		if (strGameType == "sort")
		{
			GameObject.Find ("GameTypeMatch").SetActive(false);
			GameObject.Find ("GameTypeSort").SetActive(true);
			GameObject.Find ("GameTypeSelect").SetActive(false);
		}
		else if (strGameType == "identify")
		{
			GameObject.Find ("GameTypeMatch").SetActive(false);
			GameObject.Find ("GameTypeSort").SetActive (false);
			GameObject.Find ("GameTypeSelect").SetActive (true);
		}
		else if (strGameType == "match")
		{
			GameObject.Find ("GameTypeMatch").SetActive (true);
			GameObject.Find ("GameTypeSort").SetActive (false);
			GameObject.Find ("GameTypeSelect").SetActive (false);
		}

		m_bAnimating = false;
		SetState(STATE_INTRO);

		m_pWordPanel.DisableTiles();

		// Hints stay off through the intro. EnableHint is reached only after an incorrect check,
		// after the tutorial popups, or from AwardBonusLives.
		m_bHintDisabled = true;
		Transform QuestionText = transform.Find("QuestionPanel").transform.Find("QuestionText");
		QuestionText.GetComponent<Text>().text = globals.currentLevelDetail.question;
		helper.VerifyTextFits(QuestionText.GetComponent<Text>());

		m_pHintButton = transform.Find("SubmitPanel").transform.Find("HintIcon").GetComponent<HUD_HintIconScript>();
		m_pHintButton.SetClickCallback(HintClicked);
		m_pHintButton.UpdateHints();

		m_iEndGameState = 0;

		transform.Find("SubmitPanel")
			.transform
			.Find("SubmitButton")
			.GetComponent<submitButtonScript>().SetClickCallback(SubmitClicked);

		m_pLifePanel = transform.Find("SubmitPanel")
			.GetComponent<lifePanelScript>();
		m_pLifePanel.Init ();

		m_InfoText = transform.Find("SubmitPanel")
			.transform
			.Find("InfoText")
			.GetComponent<Text>();
	}

	private void Update()
	{
		switch (m_iState)
		{
		case STATE_OUTRO:
			// Once the outro ends, the remaining lives pass to the next scene through globals, and
			// either the level-detail menu or the multiplayer results menu loads.
			if (HasAnimFinished())
			{
				m_bAnimating = false;
				SetState(STATE_INACTIVE);
				globals.result_hearts = m_pLifePanel.GetNumLives();
				globals.returned_from_game = true;
				if(globals.is_single_player)
					SceneManager.LoadScene ("Menu_LevelDetail");
				else
					SceneManager.LoadScene ("Menu_MultiplayerResults_2");
			}
			break;

		case STATE_CHECKING_ANSWERS_INCORRECT:
			if (HasAnimFinished())
			{
				m_bExitDisabled = false;
				m_bAnimating = false;
				SetState(STATE_IDLE);
				m_pWordPanel.DisableTiles(false);
				// Lives are read only after the incorrect clip has ended. With none left, the
				// timer stops and the tiles are disabled again right after being enabled. With
				// lives left and inventory item 1 absent, tutorial popups run with the timer
				// paused; otherwise hints become usable.
				if (m_pLifePanel.GetNumLives() == 0)
				{
					//Game Over - Show Ceremony
					m_pGameMain.StopTimer();
					StartCoroutine ("ShowNoLivesCeremony");
					m_pWordPanel.DisableTiles ();
				}
				else if (!Inventory.Instance.HasItem(1))
				{
					m_pGameMain.PauseTimer(true);
					m_pCeremonyManager.RunPopup_Tutorial(2, TutorialPopupCloseCallback);
				}
				else
				{
					EnableHint();
					m_pHintButton.Enable();
				}
			}
			break;

		case STATE_INTRO:
		case STATE_CHECKING_ANSWERS_CORRECT:
		case STATE_SHOWING_HINT:
			if (HasAnimFinished())
			{
				// One finish check serves three states, and this branch picks the follow-up. After
				// a correct check the tick clip starts, but the state still drops to STATE_IDLE,
				// so Update stops waiting on that clip.
				if (m_iState == STATE_INTRO)
				{
					m_pWordPanel.DisableTiles(false);
					m_pGameMain.IntroFinished();
					m_pHintButton.Disable();
				}
				else if (m_iState == STATE_CHECKING_ANSWERS_CORRECT)
				{
					AudioManager.Instance.PlayMusic(false);
					m_pGameMain.ShowCorrectAnswers();
					SetTickAnim();
				}
				else if (m_iState == STATE_SHOWING_HINT)
				{
					m_pWordPanel.DisableTiles(false);
					m_pHintButton.Disable();
				}
				m_bExitDisabled = false;
				m_bAnimating = false;
				SetState(STATE_IDLE);
			}
			break;
		}
	}

	/// <summary>
	/// gameOver picks the try-again loop instead of the plain exit loop. The clip plays directly,
	/// without changing m_iState.
	/// </summary>
	public void SetTickAnim(bool gameOver = false)
	{
		if (gameOver)
		{
			SetAnim ("ExitLoop_TryAgain");
		}
		else
		{
			SetAnim ("Exit_Loop");
		}
	}

	/// <summary>
	/// Closing stage 2 opens stage 3. Closing any other stage sets inventory item 1 so later misses
	/// skip the tutorial, then re-enables hints, resumes the timer and opens a hint as if it had
	/// been clicked.
	/// </summary>
	public void TutorialPopupCloseCallback(int iTutorialStage)
	{
		if (iTutorialStage == 2)
		{
			m_pCeremonyManager.RunPopup_Tutorial(3, TutorialPopupCloseCallback);
		}
		else
		{
			Inventory.Instance.SetItem(1, 1);
			EnableHint();
			m_pHintButton.Enable();
			m_pGameMain.PauseTimer(false);
			m_pHintButton.Clicked();
		}
	}

	/// <summary>
	/// Setting the current state again does nothing, so it cannot restart a clip. STATE_IDLE plays
	/// no clip here, which is why SetToIdle calls SetAnim itself.
	/// </summary>
	public void SetState(int iState)
	{
		if (m_iState == iState)
			return;
		m_iState = iState;
		switch (m_iState)
		{
		case STATE_INTRO:
			SetAnim("Intro");
			break;
		case STATE_OUTRO:
			SetAnim("Outro");
			break;
		case STATE_SHOWING_HINT:
			SetAnim("Use_Hint");
			break;
		case STATE_CHECKING_ANSWERS_CORRECT:
			SetAnim("Check_Answers_Correct");
			break;
		case STATE_CHECKING_ANSWERS_INCORRECT:
			SetAnim("Check_Answers_Incorrect");
			break;
		}
	}

	/// <summary>
	/// Plays from normalized time 0 on layer 0 and records the name that HasAnimFinished compares
	/// against.
	/// </summary>
	public void SetAnim(string animName)
	{
		m_sAnimName = animName;
		GetComponent<Animator>().Play(m_sAnimName, 0, 0);
		m_bAnimating = true;
	}

	/// <summary>
	/// True only when layer 0 is in the recorded state, not blending, and at normalizedTime 1 or
	/// more. During an earlier state or a transition it returns false, so Update just checks again
	/// next frame.
	/// </summary>
	public bool HasAnimFinished()
	{
		if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(m_sAnimName))
		{
			if (GetComponent<Animator>().IsInTransition(0))
				return false;
			float time = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
			if (time >= 1.0f)
				return true;
		}
		return false;
	}

	public void LifePowerUpClicked()
	{
	}

	/// <summary>
	/// Ignored between a submit and the end of its check clip. A finished game exits at once;
	/// otherwise a yes/no popup asks first, and NO does nothing.
	/// </summary>
	public void ExitClicked()
	{
		if (m_bExitDisabled)
			return;

		if (m_pGameMain.HasGameEnded())
		{
			ConfirmExit();
		}
		else
		{
			popupManager.Instance.PopupQuestion("Are you sure want to exit this list?",
				ExitQuit, null,
				"YES", "NO");
		}

	}

	public void ExitQuit()
	{
		ConfirmExit();
		m_pGameMain.QuitGame();
	}

	/// <summary>
	/// Only starts the outro; Update loads the next scene once the Outro clip completes.
	/// ALWAYS_WIN_GAME forces level_EndState to 1 first.
	/// </summary>
	public void ConfirmExit()
	{
		if (globals.ALWAYS_WIN_GAME)
		{
			globals.level_EndState = 1;
		}
		AudioManager.Instance.PlayMusic(false);
		m_pHintButton.Enable();
		m_bHintDisabled = true;
		SetState(STATE_OUTRO);
		achievementManager.Instance.SavePlayTime();
	}

	/// <summary>
	/// A hint is spent only when one is held and HintCallback accepts it. Hints then stay disabled,
	/// and tiles stay off until the Use_Hint clip ends. With no hints, the buy popup opens, and
	/// tiles stay disabled until one of its answers re-enables them.
	/// </summary>
	public void HintClicked()
	{
		if (m_bHintDisabled)
			return;

		int iHints = saveDataManager.Instance.PlayerData.GetHints();
		if (iHints > 0)
		{
			if (m_pGameMain.HintCallback())
			{
				saveDataManager.Instance.PlayerData.UseHint();
				m_bHintDisabled = true;
				m_pHintButton.UpdateHints();
				SetState(STATE_SHOWING_HINT);
				m_pWordPanel.DisableTiles();
				globals.HintsUsed++;
				GlobalDirector.Service<MetricsService>().LogSinkEvent("Hint", 1, "InGame", "HintClicked");
			}
		}
		else
		{
			popupManager.Instance.PopupQuestion("You’re out of hints! Do you want to buy more now?",
				OnPopupAnswerYes, OnPopupAnswerNo,
				"YES", "NO");
			m_pWordPanel.DisableTiles();	
		}
	}

	/// <summary>
	/// Opens the buy dialog. Its dismiss callback re-enables tiles, and its second callback
	/// refreshes the hint count.
	/// </summary>
	public void OnPopupAnswerYes()
	{
		popupManager.Instance.PopupBuyHints(OnBuyHintsDismissed, m_pHintButton.UpdateHints);
	}

	public void OnPopupAnswerNo()
	{
		m_pWordPanel.DisableTiles(false);
	}

	public void OnBuyHintsDismissed()
	{
		m_pWordPanel.DisableTiles(false);
		m_pHintButton.UpdateHints();
	}

	public void InitLives()
	{
	}

	public void HideInfoText()
	{
	}

	public void SetText(string infoText)
	{
	}

	/// <summary>
	/// On the last life it plays the end sequence and returns true without decrementing here.
	/// Otherwise it removes one life, shows infoText and returns false.
	/// </summary>
	public bool SubtractLife(int numCorrect, string infoText)
	{
		if (m_pLifePanel.LastLife())
		{
			m_pLifePanel.TriggerEndAnim();
			m_iEndGameState = 0;
			m_fEndGameTimer = 2;
			StartCoroutine("ShowEndGame");
			return true;
		}
		int iLives = m_pLifePanel.SubtractLife();
		m_InfoText.text = infoText;
		return false;
	}

	/// <summary>
	/// Waits 2 seconds, runs the no-lives ceremony once, then ends.
	/// </summary>
	IEnumerator ShowNoLivesCeremony()
	{
		while (true)
		{
			yield return new WaitForSeconds (2.0f);

			m_pCeremonyManager.RunCeremony_GameOver_NoLives(m_pGameMain.GameOverCeremonyFinished);
			StopCoroutine("ShowNoLivesCeremony");
			yield break;
		}
	}

	/// <summary>
	/// Steps through m_iEndGameState. After the first wait (2 seconds, set by SubtractLife) it
	/// shows OUT OF GUESSES!, then waits 1 more second and ends, about 3 seconds in all.
	/// </summary>
	IEnumerator ShowEndGame()
	{
		while (true)
		{
			yield return new WaitForSeconds(m_fEndGameTimer);
			if (m_iEndGameState == 0)
			{
				m_InfoText.text = "OUT OF GUESSES!";
				++m_iEndGameState;
				m_fEndGameTimer = 1.0f;
			}
			else
			{
				StopCoroutine("ShowEndGame");
				yield break;
			}
		}
	}

	public void Complete()
	{
	}

	public void EnableHint()
	{
		m_bHintDisabled = false;
	}

	public void FailedGame()
	{
		m_InfoText.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		m_InfoText.text = "Time over";
	}

	public int GetNumLives()
	{
		return m_pLifePanel.GetNumLives();
	}

	public void ShowCheckAnswersAnimationCorrect()
	{
		SetState(STATE_CHECKING_ANSWERS_CORRECT);
	}

	/// <summary>
	/// Adds lives, capped at 4 by the panel, and lets play and hints resume.
	/// </summary>
	public void AwardBonusLives(int numLives)
	{
		m_pLifePanel.AddLives(numLives);
		m_pWordPanel.DisableTiles(false);
		EnableHint();
		m_pHintButton.Enable();
	}

	public void ShowCheckAnswersAnimationIncorrect(string resultText)
	{
		m_InfoText.text = resultText;
		SetState(STATE_CHECKING_ANSWERS_INCORRECT);
	}

	/// <summary>
	/// Restores the idle clip and the submit button after a tile is moved following a submit.
	/// </summary>
	public void SetToIdle()
	{
		SetState(STATE_IDLE);
		SetAnim("Idle");
		EnableSubmitButton();
	}

	public void EnableSubmitButton()
	{
		transform.Find("SubmitPanel")
			.transform.Find("SubmitButton")
			.GetComponent<submitButtonScript>().Enable();
	}

	/// <summary>
	/// Locks exit and hints before handing the submit to the game script. The button stays disabled
	/// until SetToIdle re-enables it.
	/// </summary>
	public void SubmitClicked()
	{
		m_bExitDisabled = true;
		m_pHintButton.Disable();
		m_pGameMain.SubmitClicked();
		transform.Find("SubmitPanel")
			.transform.Find("SubmitButton")
			.GetComponent<submitButtonScript>().Disable();
	}

	public void DisableHintIcon()
	{
		m_pHintButton.Disable();
		m_bHintDisabled = true;
	}

	/// <summary>
	/// Called from clip events; tile indices pass to the panel unchanged.
	/// </summary>
	public void AnimationEvent_HideTiles()
	{
		m_pWordPanel.HideTilesForIntro();
	}

	public void AnimationEvent_ShowTiles(int iTileIndex)
	{
		m_pWordPanel.ShowTilesForIntro(iTileIndex);
	}

	public void AnimationEvent_FlashTile(int iTileIndex)
	{
		m_pWordPanel.FlashTile(iTileIndex);
	}

	public void AnimationEvent_ShowAnswer(int iTileIndex)
	{
		m_pWordPanel.ShowAnswer(iTileIndex);
	}

	public void AnimationEvent_ShowLives(float fSpacingTime)
	{
		m_pLifePanel.ShowLives(fSpacingTime);
	}

	public void AnimationEvent_HideLives(float fSpacingTime)
	{
		m_pLifePanel.HideLives(fSpacingTime);
	}

	public void AnimationEvent_UseLife()
	{
		m_pLifePanel.SubtractLife();
	}

	public void AnimationEvent_HideTile(int iTileIndex)
	{
		m_pWordPanel.HideTileForOutro(iTileIndex);
	}

	public void AnimationEvent_PlaySound(string soundClipName)
	{
		AudioManager.Instance.PlayClip(soundClipName);
	}
}
