/*
 * Base behaviour for a game scene. Start sets up saved data and globals on first launch, then
 * shows a banner ad, starts music and zeroes the hint count. m_pGameTimer and m_pHud must be set
 * before the timer or end-of-game methods run. WonGame scores and records a win.
 * GameOverCeremonyFinished may offer one rewarded-ad second chance before recording a loss. Both
 * set gameOver. QuitGame reports a quit and passes lose state -4.
 */
using UnityEngine;
using UnityEngine.UI;

using FrameworkOverlay;

public class gameMainScript : MonoBehaviour {

    public GameObject GameTimer;

    protected timerBarScript            m_pGameTimer;
    protected tilePanelScript           m_pBasePanel;

    protected string m_GameType;
    protected int m_iGameType;

    protected hudScript m_pHud;

    private bool gameOver;
    private bool offeredSecondChance;

    public virtual void Start () 
    {
		// Only the first scene start after launch loads save, global and level data. Later
		// single-player starts instead record temp state 2 for the current list, while WonGame
		// records 1.
		if (!globals.initialized) {
            saveDataManager.Instance.Init();
			globals.initalise ();
			levelData.LoadLevelData ();
        }else if(globals.is_single_player){
            saveDataManager.gameData.SetTempLevelState(globals.levelDetail_currentList, 2);
        }

        if (!globals.is_single_player)
        {
        }

        CoreFramework.GlobalDirector.Service<AdService>().ShowBanner();

        gameOver = false;

        AudioManager.Instance.PlayMusic(true);

        globals.HintsUsed = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public tilePanelScript GetWordPanel()
	{
        return m_pBasePanel;
	}

	public void SetBasePanel(tilePanelScript pBasePanel)
	{
		m_pBasePanel = pBasePanel;
	}

	public virtual void SubmitClicked()
	{
	}

    public void IntroFinished()
    {
        m_pGameTimer.StartTimer();
        m_pGameTimer.Show(true);
    }

    public void PauseTimer(bool bPause)
    {
        m_pGameTimer.PauseTimer(bPause);
    }

    public void StopTimer()
    {
        m_pGameTimer.StopTimer();
    }

    public void ShowCorrectAnswers()
    {
        m_pBasePanel.ShowAnswers(true);
    }

    public bool HasGameEnded()
    {
        return gameOver;
    }

    public string GetGameType()
    {
        return m_GameType;
    }

    public virtual bool HintCallback()
    {
        return true;
    }

	protected void WonGame()
	{
        m_pGameTimer.StopTimer();

        int speedBonus = m_pGameTimer.GetTimeLeftScore();
        
        int lifeBonus = 0;

        // Life bonus by remaining lives: 4 gives 10000, 3 gives 5000, 2 gives 2500, 1 gives 1000,
        // and any other count gives 0. For example, 3 lives with a speed bonus of 1200 scores
        // 6200.
        if (m_pHud.GetNumLives() == 4)
        {
            lifeBonus = 10000;
        }else if (m_pHud.GetNumLives() == 3)
        {
            lifeBonus = 5000;
        }
        else if (m_pHud.GetNumLives() == 2)
        {
            lifeBonus = 2500;
        }
        else if (m_pHud.GetNumLives() == 1)
        {
            lifeBonus = 1000;
        }

        int score = speedBonus + lifeBonus;

        MetricsService metrics = CoreFramework.GlobalDirector.Service<MetricsService>();

        // Multiplayer passes the two bonuses separately and skips list state, score and analytics.
        if (globals.is_single_player == false)
        {
            saveDataManager.Instance.multiplayerData.WinMPGame(speedBonus, lifeBonus);
        }else
        {
            saveDataManager.gameData.SetTempLevelState(globals.levelDetail_currentList, 1);
            // The perfect-game check also needs all four lives kept.
            if (saveDataManager.gameData.GetListState(globals.levelDetail_currentList) == 3)
            {
                //perfect game
                if (m_pHud.GetNumLives() == 4)
                {
                    achievementManager.Instance.AddPerfectedGame(m_iGameType);
                    metrics.LogEvent("PerfectGame");
                }
            }

            saveDataManager.gameData.SetScore(globals.levelDetail_currentList, score);
            // The fourth argument is the number of lives lost from a starting four.
            AnalyticsManager.Instance.ListWin(saveDataManager.gameData.currentLevel, globals.levelDetail_currentList, m_pGameTimer.GetTimeTaken(), 4 - m_pHud.GetNumLives(), globals.HintsUsed);
        }

        gameOver = true;
	}

	public void LostGame(int loseState)
	{
        // Only multiplayer records a loss here; in single player this call has no effect.
        if (globals.is_single_player == false)
        {
            saveDataManager.Instance.multiplayerData.LoseMPGame(loseState);
            MetricsService metrics = CoreFramework.GlobalDirector.Service<MetricsService>();
        }

	}

    public void QuitGame()
    {
        m_pGameTimer.StopTimer();
        AnalyticsManager.Instance.ListQuit(saveDataManager.gameData.currentLevel, globals.levelDetail_currentList, m_pGameTimer.GetTimeTaken(), 4 - m_pHud.GetNumLives(), globals.HintsUsed);
        
        MetricsService metrics = CoreFramework.GlobalDirector.Service<MetricsService>();
        metrics.LogEvent("Quit", "Level_" + saveDataManager.gameData.currentLevel, "List_" + globals.levelDetail_currentList);
        LostGame(-4);
    }

    public void GameOverCeremonyFinished()
    {
        // The second chance is offered at most once per game, and only in single player with a
        // rewarded ad ready and the timer not finished. Declining, or not finishing the ad,
        // re-enters this method, which then takes the lose path because offeredSecondChance is
        // set.
        if (globals.is_single_player && offeredSecondChance == false && CoreFramework.GlobalDirector.Service<AdService>().AreRewardedAdsReady() && m_pGameTimer.Finished() == false)
        {
            offeredSecondChance = true;
            popupManager.Instance.PopupQuestion("WATCH VIDEO TO GET 3 MORE GUESSES?",() =>
            {
                CoreFramework.GlobalDirector.Service<AdService>().ShowRewardedAd((bool watchedAd) =>
                {
                    if (watchedAd)
                    {
                        //Award lives
                        Debug.Log("WATCHED REWARDED AD, AWARD LIVES");
                        // gameOver stays false here, so play resumes with three extra lives and a
                        // restarted timer.
                        m_pHud.AwardBonusLives(3);
                        m_pGameTimer.StartTimer();
                    }else
                    {
                        Debug.Log("Gmae over ceremony finished");
                        GameOverCeremonyFinished();
                    }
                });
            },() => {
                GameOverCeremonyFinished();
            },"YES","NO");

        }else
        {
            m_pBasePanel.ShowAnswers (false);

            gameOver = true;

            m_pHud.SetTickAnim(true);

            AnalyticsManager.Instance.ListLose(saveDataManager.gameData.currentLevel, globals.levelDetail_currentList, m_pGameTimer.GetTimeTaken(), 4 - m_pHud.GetNumLives(), globals.HintsUsed);

            FrameworkOverlay.MetricsService metrics = CoreFramework.GlobalDirector.Service<FrameworkOverlay.MetricsService>();

            // Lose state -2 when no lives remain, and -3 for any other ending that reaches this
            // branch.
            int loseState = -3;
            if (m_pHud.GetNumLives() == 0)
            {
                loseState = -2;
            }
            LostGame(loseState);
        }

    }
}
