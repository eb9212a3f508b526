/*
 * Drives the single-player level detail screen. Init either plays the enter animation or, after
 * returning from a game, plays queued achievement ceremonies before the panel animates. StartLevel
 * plays the exit animation; Update waits for it to end, then StartListGame loads a tutorial or the
 * scene for the current level's game type.
 */
using UnityEngine;
using UnityEngine.UI;
using CoreFramework;
using FrameworkOverlay;
using GameAnalyticsSDK;

public class levelDetailScript : MonoBehaviour 
{
	public levelDetail_StarsCeremony starsCeremony;
	private LevelDetail_PanelScript m_pPanel;
	private levelDetail_HeaderScript m_pHeader;
	private ceremonyManager_Script ceremonyManager;
	
	void Start () 
	{
		starsCeremony.gameObject.SetActive(false);
		ceremonyManager = GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>();

        GlobalDirector.Service<AdService>().HideBanner();

		// Level data is loaded and level 0 selected only when globals are not yet initialised.
		if (!globals.initialized)
		{
			globals.initalise ();
			levelData.LoadLevelData ();
            globals.SetSinglePlayerLevel(0);
		}

		globals.is_single_player = true;
		globals.is_online_mode = false;

		m_pPanel = GameObject.Find ("Tile_Panel").GetComponent<LevelDetail_PanelScript> ();
		m_pHeader = GameObject.Find ("Header").GetComponent<levelDetail_HeaderScript> ();

		Init ();

        if(MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.PlayFrontendMusic(true);
        }
	}

	void Update()
	{
		// While the panel animates, only the exit is watched; the header refreshes only on idle
		// frames.
		if(m_pPanel.IsAnimating())
		{
			if(m_pPanel.IsExiting() && AnimationFinished())
			{
				StartListGame();
			}
		}
		else
		{
			m_pHeader.UpdateHeader();
		}
	}

	public void StartListGame()
	{
		// Once the last unlocked level is 1 or higher, tutorials are skipped. Otherwise each game
		// type's tutorial shows once, because its PlayerPrefs key is set before the tutorial scene
		// loads.
		if(saveDataManager.gameData.LevelMapData.GetLastUnlockedLevel() >= 1) //only show tutorial popup before the first level, not every boss battle
		{
			LoadListScene();
		}
		else if(globals.currentLevelDetail.gametype == "sort" && !PlayerPrefs.HasKey("SORT_PLAYED"))
		{
			PlayerPrefs.SetInt("SORT_PLAYED", 1);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_TutorialPopUp");
		}
		else if(globals.currentLevelDetail.gametype == "match" && !PlayerPrefs.HasKey("MATCH_PLAYED"))
		{
			PlayerPrefs.SetInt("MATCH_PLAYED", 1);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_TutorialPopUp");
		}
		else if(globals.currentLevelDetail.gametype == "identify" && !PlayerPrefs.HasKey("SELECT_PLAYED"))
		{
			PlayerPrefs.SetInt("SELECT_PLAYED", 1);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_TutorialPopUp");
		}
		else
		{
			LoadListScene();
		}
	}

	/// <summary>
	/// An unrecognised game type loads no scene.
	/// </summary>
	public void LoadListScene()
	{
		if(globals.currentLevelDetail.gametype == "sort")
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Sort_Game");
		}
		else if(globals.currentLevelDetail.gametype == "match")
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Match_Game");
		}
		else if(globals.currentLevelDetail.gametype == "identify")
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Select_Game");
		}
	}

	public bool AnimationFinished()
	{	//Bad, but needed for animation exit state
		// True only when base layer 0 is in the exit state, not in a transition, and normalized
		// time has reached 1.0, meaning one full play.
		if(!GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("LevelDetail_Anim_Exit"))
		{
			return false;
		}
		if(GetComponent<Animator> ().IsInTransition (0))
		{
			return false;
		}
		float normalizedTime = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
		if (normalizedTime >= 1.0f) 
		{
			return true;
		}
		return false;
	}

	private void Init()
	{
		//initialise HUD data
		m_pHeader.Init (5f);
		m_pHeader.SetAnimBeforeEntry ();

		m_pHeader.SetHeaderText(globals.GetLevelName ());

		//initialise button states
		m_pPanel.Init (false, this);

		if(!globals.returned_from_game)
		{
			GetComponent<Animator> ().Play ("LevelDetail_Anim_Enter");
			m_pPanel.BeginAnimating();
		}
		else
		{
			// True means a ceremony started; the panel then begins animating from
			// AchievementPopupCallback after the last one.
			if(!TriggerAchievementPopup()) //Trigger the results ceremony if no achievements to unlock
			{
				m_pPanel.BeginAnimating();
			}

            // The last level index is count minus one; with 30 levels, the prompt is considered
            // only on level 29 with no unlocks left.
            int totalNumLevels = levelData.GetNumLevels() - 1;
            int lastCompletedLevel = saveDataManager.gameData.sp_level_data.GetCurrentLevel();
            if(totalNumLevels == lastCompletedLevel && saveDataManager.gameData.sp_level_data.GetUnlocksToNextLevel() <= 0)
            {
                int iPopupTimer = 0;
                if (PlayerPrefs.HasKey("MoreGamesPopupTimer"))
                {
                    iPopupTimer = PlayerPrefs.GetInt("MoreGamesPopupTimer");
                }

                // Decrements a saved counter and shows the prompt at zero or below, then resets it
                // to 5. With no key, 0 becomes -1, so the first visit shows it; four silent visits
                // follow before the next.
                iPopupTimer--;
                if (iPopupTimer <= 0)
                {
                    var handle = GlobalDirector.Service<PopupService>().QueuePopup(PopupIdentifiers.k_popupMoreGames, true) as PopupYesNoView;
                    handle.OnPopupDecided += (confirmed) =>
                    {
                        if (confirmed)
                        {
                            OverlayLocalDirector.ShowOverlay(FrameworkOverlay.PageType.Games);
                        }
                    };

                    iPopupTimer = 5;
                }
                PlayerPrefs.SetInt("MoreGamesPopupTimer", iPopupTimer);
                PlayerPrefs.Save();
            }
        }
    }

	public void PostResult(int m_iIndex)
	{
		
	}

	public void ClickedTile()
	{
		m_pPanel.ClickedTile ();
	}

	public void ShowPopup(levelDetail_TileScript tileClicked)
	{
		m_pPanel.ShowPopup (tileClicked);
	}

	/// <summary>
	/// No scene loads here; Update sees the exit animation end and calls StartListGame.
	/// </summary>
	public void StartLevel(levelDetail_TileScript tileClicked)
	{
		GetComponent<Animator> ().Play ("LevelDetail_Anim_Exit");
		m_pPanel.Exit ();
		m_pHeader.Exit ();

        if(MusicPlayer.Instance != null)
        {
            MusicPlayer.Instance.PlayFrontendMusic(false);
        }
	}

	public void HUD_Animation_RowAppear(int rowToAppear)
	{
		m_pPanel.RowAppear (rowToAppear);
	}

	public void HUD_Animation_Finished()
	{		
		m_pPanel.SetupSPTiles();

		// Stage 0 chains to stage 1 through TutorialPopupCloseCallback, which grants item 0 after
		// stage 1, so the tutorial runs only while that item is missing.
		if(!Inventory.Instance.HasItem(0))
			ceremonyManager.RunPopup_Tutorial(0, TutorialPopupCloseCallback); //Run Tutorial popup, only the first time player opens screen without cap on it.
	}

	private void TutorialPopupCloseCallback(int iTutorialStage)
	{
		if(iTutorialStage == 0)
		{
			ceremonyManager.RunPopup_Tutorial(1, TutorialPopupCloseCallback);
		}
		else if(iTutorialStage == 1)
		{
			Inventory.Instance.SetItem(0, 1);
		}
	}

	/* Unlock Notice */
	public bool TriggerAchievementPopup()
	{
		int iAchievementID = achievementManager.Instance.AchievementUnlocked ();

		// -1 means no achievement is waiting.
		if(iAchievementID == -1)
		{
			return false;
		}
		
		ceremonyManager.RunCeremony_UnlockAchievement (iAchievementID, AchievementPopupCallback);

		return true;
	}

	/* Ceremony call back */
	public void AchievementPopupCallback()
	{
		// Each ceremony's callback checks again, so several achievements play in turn before the
		// panel animates.
		if(!TriggerAchievementPopup()) //Check for more achievements
		{
			m_pPanel.BeginAnimating();		
		}
	}


	public void ShowHeaderListsLeft()
	{
		m_pHeader.ShowListsLeft();
	}

	public void ShowHeadeStarScore()
	{
		m_pHeader.ShowStarScore();
	}
}
