/*
 * Shows one player's result on the multiplayer score screen and replays how that score was built.
 * Init reads the current game from save data, sets the profile picture and name, and turns the
 * stored lives bonus into either a no-score panel or a lives count plus time left. A caller then
 * runs StartTimeLeftCountdown and StartLivesCountdown. Update advances the active count in timed
 * steps, adding points to the total, and each count reports completion through the stored
 * callback. While the player has no score yet, Update also shows how long remains to play.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;

public class Menu_PlayerScore : Menu_PlayerProfileBase {
	/// <summary>
	/// Life icons revealed one at a time during the lives count.
	/// </summary>
	public GameObject[] lives;
	public Text timeText;
	public Text scoreText;
	public Text timeToPlayText;
	public GameObject timeLeftPanel;
	public GameObject livesBonusPanel;
	public GameObject totalScorePanel;
	public GameObject waitingPanel;
	public GameObject timeToPlayPanel;

	public GameObject lifeBonusTextPrefab;

	public GameObject noScorePanel;
	public GameObject noScorePanelClock;
	public GameObject noScorePanelClockText;
	public GameObject noScorePanelGuesses;
	public GameObject noScorePanelGuessesText;
	public GameObject playerWonPanel;
	public GameObject playerDidntPlayPanel;
	public GameObject playerQuit;
	public GameObject playerQuitText;

	/// <summary>
	/// Seconds still to be counted into the score; set from the time bonus in Init.
	/// </summary>
	private float m_timeLeft;

	private System.Action m_stateFinishedCallback;

	private const int STATE_NONE = 0;
	private const int STATE_TIME_LEFT_COUNT = 1;
	private const int STATE_LIVES_COUNT = 2;

	/// <summary>
	/// Selects which count Update advances; STATE_NONE leaves both idle.
	/// </summary>
	private int m_iState = STATE_NONE;

	private int m_iTotalScore = 0;

	/// <summary>
	/// Seconds to wait before the next count step; Update lowers it by the frame time.
	/// </summary>
	private float m_fUpdateDelay = 0;

	private bool m_bCanPlay = false;

	private const float TIME_DEDUCTION = 4f;
	/// <summary>
	/// A delay this small means the time count advances about once per frame.
	/// </summary>
	private const float TIME_DEDUCTION_SPEED = 0.0001f;

	private const float LIVES_ADD_SPEED = 1f;

	private int m_iCurrentLife = 0;
	private int m_iLivesScore = 0;

	private bool m_bHasScore = false;

	/// <summary>
	/// Raw lives-bonus value from the game, including the negative no-score codes.
	/// </summary>
	private int m_iScoreType = 0;

	private string m_playerName;

	protected override void Start()
    {
		base.Start();
		
	}

	public bool HasScore()
	{
		return m_bHasScore;
	}

	public int GetScoreType()
	{
		return m_iScoreType;
	}

	public int GetTotalScore()
	{
		return m_iTotalScore;
	}

	/// <summary>
	/// Must run before either countdown, since it sets the number of lives and the time left that
	/// they consume.
	/// </summary>
	public void Init()
	{
		m_iState = STATE_NONE;

		for(int i = 0; i < lives.Length; ++i)
		{
			lives[i].SetActive (false);
		}

	

		// Get the current game
		multiplayerGameData currentGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();
		
		// playerIndex comes from the base class and selects which of the game's two players this
		// panel shows.
		m_playerName = currentGame.m_sPlayerNames[playerIndex];


		// Show a profile pic
		int myIndex = 0;
		// If the first stored PlayFab ID is not the local player's, the local player is taken to
		// be index 1.
		if (currentGame.m_sPlayerPlayfabIds[0] != playfabManager.Instance.PlayFabId) {
			myIndex = 1;
		}



		if (myIndex == playerIndex) {
			Sprite profilePic = socialManager.Instance.GetMyProfilePic();
			if(profilePic != null)
			{
				transform.Find("Profile_Pic_1").GetComponent<Image>().sprite = profilePic;
			}			
		} else {
			// An empty PlayFab ID means no opponent yet, so no picture is fetched and the name is
			// blanked below.
			if(currentGame.m_sPlayerPlayfabIds[playerIndex] != string.Empty)
			{
				Sprite opponentProfilePic = socialManager.Instance.GetOpponentProfilePic(currentGame.m_bFriendChallenge, currentGame.m_FacebookIDs[playerIndex], currentGame.m_sPlayerPlayfabIds[playerIndex], currentGame.m_iPlayerPics[playerIndex]);
				if(opponentProfilePic != null)
				{
					transform.Find("Profile_Pic_1").GetComponent<Image>().sprite = opponentProfilePic;
				}
			}
		}

		if (currentGame.m_sPlayerPlayfabIds[playerIndex] == string.Empty) {
			transform.Find ("Text").GetComponent<Text> ().text = string.Empty;
		} else {
			transform.Find("Text").GetComponent<Text>().text = currentGame.m_sPlayerNames[playerIndex]; 
		}

		int livesBonus = currentGame.m_iLivesBonus[0];
		int timeBonus = currentGame.m_iTimeBonus [0];
		if (playerIndex == 1) {
			livesBonus = currentGame.m_iLivesBonus[1];
			timeBonus = currentGame.m_iTimeBonus [1];
		}

		m_iLivesScore = 0;
		// Maps the bonus to a number of lives to reveal. The per-life points in UpdateLivesLeft
		// add back to the same bonus: 5000 gives 3 lives worth 1000 + 1500 + 2500. Any other value
		// leaves zero lives.
		if (livesBonus == 1000)
			m_iLivesScore = 1;
		if (livesBonus == 2500)
			m_iLivesScore = 2;
		if (livesBonus == 5000)
			m_iLivesScore = 3;
		if (livesBonus == 10000)
			m_iLivesScore = 4;

		timeLeftPanel.SetActive(false);
		livesBonusPanel.SetActive(false);
		totalScorePanel.SetActive(false);
		waitingPanel.SetActive(false);
		timeToPlayPanel.SetActive(false);

		m_iScoreType = livesBonus;

		// -1 means no score yet, which lets UpdateTime show the remaining play time. -2, -3 and -4
		// each show a different no-score panel but count as having a score.
		if (livesBonus == -1) {
			m_bHasScore = false;
		} else if (livesBonus == -2) {
			noScorePanel.SetActive (true);
			noScorePanelGuesses.SetActive(true);
			noScorePanelGuessesText.SetActive(true);
			m_bHasScore = true;
		} else if (livesBonus == -3) {
			noScorePanel.SetActive (true);
			noScorePanelClock.SetActive(true);
			noScorePanelClockText.SetActive (true);
			m_bHasScore = true;
		} else if (livesBonus == -4) {
			noScorePanel.SetActive (true);
			playerQuit.SetActive(true);
			playerQuitText.SetActive(true);

			m_bHasScore = true;
		} else { 
			// Integer division happens before the float conversion, so a time bonus of 12345 gives
			// 123 seconds.
			m_timeLeft = timeBonus / 100;
			SetTimeDisplay ();

			m_bHasScore = true;
		}

	}

	public void UpdateTime()
	{
		// Remaining time is the game length minus the estimated server seconds since the game was
		// created.
		if (m_bHasScore == false) {
			// Get the current game
			multiplayerGameData currentGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();

			int createdTime = currentGame.m_timeStamp;

			int timeSinceCreation = playfabManager.Instance.GetEstimatedServerTimestamp() - createdTime;
			
			int timeLeft = globals.MP_GAME_TIME - timeSinceCreation;

			if(timeLeft > 0)
			{
				// An hour or more shows whole hours: 7200 gives "2 Hours" and 3600 gives "1 Hour".
				// Below that it shows minutes and seconds, so 125 gives "02:05". Nothing is
				// written once the time reaches zero.
				if (timeLeft >= 3600) {
					int hours = timeLeft / 3600;
					string hoursText = hours.ToString() + " Hours";
					if(hours == 1) {
						hoursText = hours.ToString() + " Hour";
					}
					timeToPlayText.text = hoursText;
				} else {
					System.TimeSpan t = System.TimeSpan.FromSeconds(timeLeft);
					
					string friendlyTimeString = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
					timeToPlayText.text = friendlyTimeString;
				}
			}
		}
	}

	protected override void Update()
	{
		// Runs before the delay check, so the play-time label updates every frame, even between
		// count steps.
		UpdateTime ();

		if (m_fUpdateDelay > 0) {
			m_fUpdateDelay -= Time.deltaTime;
			return;
		}

		switch(m_iState)
		{
		 case STATE_TIME_LEFT_COUNT:
			UpdateTimeLeft();
			break;
		case STATE_LIVES_COUNT:
			UpdateLivesLeft();
			break;
		}
	}

	public void UpdateTimeLeft()
	{
		// Update the countdown
		m_fUpdateDelay = TIME_DEDUCTION_SPEED;

		// Each step counts 4 seconds at 100 points each. A short final step is trimmed: with 2
		// seconds left the time drops to -2, points become 2 and 200 are added.
		int points = (int)TIME_DEDUCTION;
		m_timeLeft -= TIME_DEDUCTION;
		if (m_timeLeft < 0) {
			points -= (int)(-m_timeLeft);
			m_timeLeft = 0;
		}

		// Add the score
		m_iTotalScore += points * 100;

		SetTimeDisplay ();
		scoreText.text = m_iTotalScore.ToString();

		// The exact test for zero works because the step above clamps negative time to zero.
		if(m_timeLeft == 0)
		{
			m_iState = STATE_NONE;

			AudioManager.Instance.Stop(AudioManager.AUDIO_CLIP_GAME_PROCESS_LINE);

			timeLeftPanel.transform.GetComponent<Animator>().Play("TimeLeftPanel_Idle");
			totalScorePanel.transform.GetComponent<Animator>().Play("TotalScorePanel_Idle");

			// The callback runs after the state is reset, so it can start the next count without
			// it being cleared.
			m_stateFinishedCallback();
		}
	}

	public void UpdateLivesLeft()
	{
		// Update the countdown
		m_fUpdateDelay = LIVES_ADD_SPEED;

		// m_iCurrentLife must stay below lives.Length; the count stops when it reaches
		// m_iLivesScore, which Init sets to at most 4.
		lives [m_iCurrentLife].SetActive (true);

		lives [m_iCurrentLife].transform.GetComponent<Animator> ().Play ("Life_Icon_Appear");
		int points = 0;
		// Points rise 1000, 1500, 2500 and 5000 for the first to fourth life.
		if (m_iCurrentLife == 0) {
			points = 1000;
		}else if (m_iCurrentLife == 1) {
			points = 1500;
		}else if (m_iCurrentLife == 2) {
			points = 2500;
		}else if (m_iCurrentLife == 3) {
			points = 5000;
		}
		m_iTotalScore += points;

		m_iCurrentLife++;

		scoreText.text = m_iTotalScore.ToString();

		CreateLifeBonusText (points);

		AudioManager.Instance.PlayClip (AudioManager.AUDIO_CLIP_LEVEL_BUTTON_2_CLICK, false);

		if(m_iCurrentLife == m_iLivesScore)
		{
			m_iState = STATE_NONE;
			totalScorePanel.transform.GetComponent<Animator>().Play("TotalScorePanel_Idle");
			m_stateFinishedCallback();
		}
	}

	public void SetTimeDisplay()
	{
		// Splits whole seconds into minutes and seconds, so 75 gives "01:15"; seconds under 10 get
		// a leading zero.
		int minutes = (int)m_timeLeft / 60;
		int secs = (int)m_timeLeft - (minutes * 60);

		string text = "0" + minutes.ToString() + ":";
		if (secs > 9) {
			text += secs.ToString();
		} else {
			text += "0" + secs.ToString();
		}

		timeText.text = text;
	}	

	public void StartTimeLeftCountdown(System.Action stateFinishedCallback)
	{
		AudioManager.Instance.PlayClip (AudioManager.AUDIO_CLIP_GAME_PROCESS_LINE, true);
		ShowTimePanel ();

		m_stateFinishedCallback = stateFinishedCallback;

		// Setting the state makes Update start counting after the panels, sound and callback are
		// in place.
		m_iState = STATE_TIME_LEFT_COUNT;
		timeLeftPanel.transform.GetComponent<Animator>().Play("TimeLeftPanel_Pulse");
		totalScorePanel.transform.GetComponent<Animator>().Play("TotalScorePanel_Pulse");
	}

	public void StartLivesCountdown(System.Action stateFinishedCallback)
	{
		ShowLivesPanel ();

		m_stateFinishedCallback = stateFinishedCallback;

		// With no lives to add, the callback runs at once and the state stays STATE_NONE.
		if (m_iLivesScore == 0) {
			m_stateFinishedCallback ();
			return;
		}

		m_iCurrentLife = 0;

		m_iState = STATE_LIVES_COUNT;
		totalScorePanel.transform.GetComponent<Animator>().Play("TotalScorePanel_Pulse");
	}

	public void CreateLifeBonusText(int score)
	{
		// Each bonus label becomes a child of the lives bonus panel and keeps its local layout.
		GameObject instance = Instantiate (lifeBonusTextPrefab, livesBonusPanel.transform, false ) as GameObject;

		instance.transform.GetComponent<Text> ().text = score.ToString ();
	}

	public void ShowTimePanel()
	{
		timeLeftPanel.SetActive (true);
		totalScorePanel.SetActive (true);
	}

	public void ShowLivesPanel()
	{
		livesBonusPanel.SetActive(true);
	}

	public void ShowWaitingPanel()
	{
		waitingPanel.SetActive (true);
		timeToPlayPanel.SetActive (true);

	}

	/// <summary>
	/// Uses the same remaining-time sum as UpdateTime; zero or less counts as run out.
	/// </summary>
	public bool TimeRunOut()
	{
		// If time has run out
		
		// Get the current game
		multiplayerGameData currentGame = saveDataManager.Instance.multiplayerData.GetCurrentGame();
		
		int createdTime = currentGame.m_timeStamp;
		
		int timeSinceCreation = playfabManager.Instance.GetEstimatedServerTimestamp()  - createdTime;
		
		int timeLeft = globals.MP_GAME_TIME - timeSinceCreation;

		if (timeLeft <= 0) {
			return true;
		}

		return false;
	}

	public void ShowTimedOut()
	{
		GameObject text = playerDidntPlayPanel.transform.Find("Win_Lose_Panel").transform.Find("LostText").gameObject;
		text.GetComponent<Text>().text = m_playerName + " DID NOT PLAY IN TIME - MATCH FORFEIT";

		playerDidntPlayPanel.SetActive(true);		
	}

	public void ShowTimeRunOutWin()
	{
		GameObject text = playerWonPanel.transform.Find("Win_Lose_Panel").transform.Find("WonText").gameObject;
		text.GetComponent<Text>().text = m_playerName + " WON THE GAME.";
		
		playerWonPanel.SetActive(true);
	}

}
