using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FrameworkOverlay;
using CoreFramework;

/// <summary>
/// Map scene controller: updates level states after a game, then leads the exit into the level
/// detail screen.
/// </summary>
public class Menu_MapScreenScript : MonoBehaviour {

    /* State Info */
    private bool m_bScrollMoving;
    private Menu_MapScreenScrollScript m_ScrollView;

    /*Exit */
    private float m_fExitTimer;
    private int m_iExitState;
    private int m_iLevelSelected;

    /* Interstitial */
    private bool awardCreditsForCompletingLevel;

    // Use this for initialization
    void Start () 
    {
        GlobalDirector.Service<FrameworkOverlay.AdService>().HideBanner();
        //Initialize Game data if not yet
        if (!globals.initialized)
        {
            globals.initalise();
            levelData.LoadLevelData();
        }

        //Single player game mode
		globals.is_single_player = true;
        globals.is_online_mode = false;

        //Initialize Scene
        m_fExitTimer = 0.0f;
        m_bScrollMoving = false;
        m_ScrollView = GameObject.Find("Vertical Scroll Snap").GetComponent<Menu_MapScreenScrollScript>();
        // Default focus is the last unlocked level; a result just earned may override it below.
        m_ScrollView.SetFocusLevel(saveDataManager.gameData.LevelMapData.GetLastUnlockedLevel());

        //PART OF BODGE TO FIX LEVEL STATES (OLD METHOD)
        for (int i = 0; i < saveDataManager.gameData.LevelMapData.GetLastUnlockedLevel(); i++)
        {
            // Copies each unlocked level into promo data on every visit, so SetLevelUnlocked must
            // tolerate repeats.
            saveDataManager.Instance.promoData.SetLevelUnlocked(i);
        }

        //If we played just a game, update level state
        if (saveDataManager.gameData.sp_level_data != null && globals.levelMap_SelectedLevel != -1)
        {
            //If we unlocked new level
            if (saveDataManager.gameData.sp_level_data.HasUnlockedNextLevel())
            {
                // The next level becomes available but stays locked until tapped. lvl + 1 must
                // still be a valid level index.
                int lvl = saveDataManager.gameData.sp_level_data.GetCurrentLevel();
                m_ScrollView.SetFocusLevel(lvl + 1);
                
                //Mark next level as ready to unlock
                saveDataManager.gameData.SetLevelState(lvl + 1, MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_LOCKED_AVAILABLE);
                globals.ShowInterstitialOnPlayLevel = true; //Show interstitial on scene enter
            }
            else if (saveDataManager.gameData.sp_level_data.HasUnlockedLastLevel())
            {
                int lvl = saveDataManager.gameData.sp_level_data.GetCurrentLevel();
                m_ScrollView.SetFocusLevel(lvl);
                
                //Mark the complete status
                saveDataManager.gameData.SetLevelState(lvl, MapScreen_LevelButtonScript.LEVEL_BUTTON_STATE_COMPLETE);
                GlobalDirector.Service<AchievementService>().LogEvent("CompleteList", 1);

                //Display popup and award credits for completion
                popupManager.Instance.PopupNotification("You just earned 5 credits for completing this level!");
                // The message and the award both say 5; keep them equal.
                saveDataManager.Instance.PlayerData.AddCredits(5);
            }
            else
            {
                CheckRateApp();
            }
        }
        else
        {
            CheckRateApp();
        }


        // Must run after SetFocusLevel, since Init reads the focus index to choose the start page.
        m_ScrollView.Init();
	}

    
    //Check if Rate app popup needs to be shown
    private void CheckRateApp()
    {
        //If Not set rate state... return
        int rateState = saveDataManager.Instance.PlayerData.GetRateState();
        // -1 means no rate prompt is scheduled.
        if (rateState == -1)
        {
            return;
        }

        //Else display if current level is at rate state
        int currentMapLevel = saveDataManager.gameData.LevelMapData.GetLastUnlockedLevel();
        if (rateState == currentMapLevel)
        {
            popupManager.Instance.PopupRateApp();
        }
    }

    // Update is called once per frame
    void Update () {

        if (m_iExitState != 0)
		{
			// A 0.9 s delay lets the overlay outro play before the scene loads.
			m_fExitTimer -= Time.deltaTime;
			if (m_fExitTimer < 0)
			{
                globals.SetSinglePlayerLevel(m_iLevelSelected);
                SceneManager.LoadScene("Menu_LevelDetail");
			}
		}
    }

	public void LevelSelected(int iLevelSelected)
	{
        //Call Exit Animation for the menu ui (list,categories etc)
        GameObject.Find("UI_Overlay").GetComponent<Menu_MapScreenUIOverlayScript>().Exit();

        m_iLevelSelected = iLevelSelected;
        m_iExitState = 1;
        m_fExitTimer = 0.9f;
    }

    public void SelectionChangeStartEvent()
    {
        m_bScrollMoving = true;
        m_ScrollView.ScrollMoving();
    }

    public void SelectionPageChangedEvent(int page)
    {
        //Setup Visible Role indicices
        m_ScrollView.PageChanged(page);
    }

    public void SelectionChangeEndEvent(int page, bool shouldClick)
    {
        m_bScrollMoving = false;
        m_ScrollView.PageSettled(page, shouldClick);
    }

    /// <summary>
    /// Tiles read this to tell a tap from a scroll.
    /// </summary>
    public bool IsScrollMoving()
    {
        return m_bScrollMoving;
    }

    public void ExitClicked()
    {
        AudioManager.Instance.PlayClip("GameDeselectButton");
        SceneManager.LoadScene("Menu_TrivSelect");
    }

    public float GetScrollPos()
    {
        return m_ScrollView.GetScrollPos();
    }
}
