/*
 * Builds and drives a 5-row by 3-column board of level tiles for the selected level, then plays
 * the sequence that follows a finished game. Init finds each tile object by name, fills it with
 * level data in a shuffled order that is kept in globals, and must run before BeginAnimating.
 * BeginAnimating restores tile states from the save data and chooses a board state. Update either
 * counts down the staged win/loss reveal in ShowNextProgressStageSP or polls lost tiles for timed
 * unlocks. The tiles and this panel call each other, and the board state decides whether tile taps
 * are accepted. The popup answers keep progress saved and load other scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using CoreFramework;
using FrameworkOverlay;

public class LevelDetail_PanelScript : MonoBehaviour
{
    /// <summary>
    /// Seconds that Update waits, after the board enters BOARD_STATE_PROGRESS_ROUND, before the
    /// first progress stage runs.
    /// </summary>
    public float AnimationSpacingTime;
    public levelDetail_StarsCeremony starsCeremony;
    public GameObject bonusPointBadge;

    /// <summary>
    /// Row-major grid of 15 tiles, with index = row * 3 + col, so row 2, column 1 is tile 7.
    /// </summary>
    levelDetail_TileScript[] m_pTiles;
    levelDetailTile_Wide_Script[] m_pWideTiles;
    /// <summary>
    /// One flag per row: once a row is cleared, the row helpers act on the wide tile in
    /// m_pWideTiles instead of its three small tiles.
    /// </summary>
    bool[] m_bClearedRows;
    /// <summary>
    /// Holds -1 when no tile has been unlocked; otherwise the last tile that UnlockTile unlocked,
    /// which receives the end-of-animation callback.
    /// </summary>
    int m_iTileUnlocked = -1;

    bool m_bGameWon;
    bool m_bIsMP;

    int m_iBoardState;
    public const int BOARD_STATE_INITIALISE = 0;
    public const int BOARD_STATE_PROGRESS_ROUND = 1;
    public const int BOARD_STATE_RUNNING = 2;
    public const int BOARD_STATE_EXITING = 3;

    /// <summary>
    /// Countdown read by Update in the progress state; -1 stops the countdown while the board waits
    /// for a tile animation callback.
    /// </summary>
    float m_fStateTimer;
    /// <summary>
    /// Progress step that ShowNextProgressStageSP handles next; it is set to 0 in Init and
    /// increases by one on each call.
    /// </summary>
    int m_iProgressRoundStage;

    /// <summary>
    /// Tile whose lost-tile popup is open, kept so the answer handlers know which tile to unlock or
    /// deselect.
    /// </summary>
    levelDetail_TileScript m_selectedTile;

    levelDetailScript m_levelDetailScreen;

    // Use this for initialization
    void Start()
    {
        bonusPointBadge.SetActive(false);
    }

    public void Init(bool isMP, levelDetailScript levelDetailScreen)
    {
        m_levelDetailScreen = levelDetailScreen;

        // No level chosen yet, so level 0 is selected before its level lists are read.
        if (globals.levelMap_SelectedLevel == -1)
        {
            globals.SetSinglePlayerLevel(0);
        }

        m_iBoardState = BOARD_STATE_INITIALISE;
        m_bGameWon = false;
        m_bIsMP = isMP;
        m_iProgressRoundStage = 0;

        m_pTiles = new levelDetail_TileScript[15];
        if (m_bIsMP)
        {
            m_pWideTiles = new levelDetailTile_Wide_Script[5];
        }

        m_bClearedRows = new bool[5];
        for (int i = 0; i < m_bClearedRows.Length; ++i)
            m_bClearedRows[i] = false;

        //
        // grab random list order
        //
        JsonLevelData[] lvlData = levelData.GetLevels(globals.levelMap_SelectedLevel);
        // The fixed seed covers only the GetRandomOrder call, and reseeding from the clock
        // afterwards keeps later random use varied.
        UnityEngine.Random.InitState(200);
        int[] randOrder = globals.GetRandomOrder(15);
        UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
        // The first order produced is cached in globals, so the tiles keep the same shuffle each
        // time this panel is initialised again.
        if (globals.levelDetail_randomOrder != null)
        {
            randOrder = globals.levelDetail_randomOrder;
        }
        else
        {
            globals.levelDetail_randomOrder = randOrder;
        }

        int l = 0;
        for(int row = 0; row < 5; ++row)
        {
            for(int col = 0; col < 3; ++col)
            {
                // set up level lists
                m_pTiles[(row * 3) + col] = GameObject.Find("LevelDetail_Tile_" + row.ToString() + col.ToString()).GetComponent<levelDetail_TileScript>();
                // Tile l shows level data entry randOrder[l], so the save index of a tile is its
                // grid position, not the data entry it shows.
                m_pTiles[(row * 3) + col].Init(l, row, lvlData[randOrder[l]], m_bIsMP, this);
                m_pTiles[(row * 3) + col].SetGridPos(col, row);
                ++l;
            }
        }

        //
        // setup wide level tiles for multiplayer
        //
        for(int row = 0; row < 5; ++row)
        {
            if(m_bIsMP == true)
            {
                // Wide tiles exist only in multiplayer; the row helpers that use m_pWideTiles need
                // this array to be filled.
                m_pWideTiles[row] = GameObject.Find( "LevelDetail_Tile_Wide_0" + row.ToString()).GetComponent<levelDetailTile_Wide_Script>();
                m_pWideTiles[row].Init();
                m_pWideTiles[row].Hide();
            }
        }
    }

    public void BeginAnimating()
    {
        if (m_bIsMP == false)
        {
            // Free play does not change progress, so the board is rebuilt from saved data and
            // accepts taps at once.
            if (globals.freePlayMode)
            {
                SetupSPTiles();
                SetBoardState(BOARD_STATE_RUNNING);
            }
            else
            {
                // Coming back from a game restores saved states and stars, then freezes every
                // animation so that the progress stages can play the result in order.
                if (globals.returned_from_game)
                {
                    for (int i = 0; i < 15; ++i)
                    {
                        m_pTiles[i].SetState(saveDataManager.gameData.sp_level_data.GetLevelState(i));
                        m_pTiles[i].SetStars(saveDataManager.gameData.sp_stars_data.GetStars(i));
                    }

                    // Turns every tile still locked into unlocked, both on screen and in the save
                    // data.
                    ActiveInitialTiles();

                    for (int i = 0; i < 15; ++i)
                    {
                        m_pTiles[i].PauseAnim(true);
                    }

                    SetBoardState(BOARD_STATE_PROGRESS_ROUND);
                }
                else
                {
                    //
                    // first time anim in
                    //
                    for (int i = 0; i < 15; ++i)
                    {
                        // The enter animation is started and frozen at its start at once;
                        // RowAppear later resumes it row by row.
                        m_pTiles[i].PlayEnterAnim();
                        m_pTiles[i].PauseAnim(true);
                    }

                    SetBoardState(BOARD_STATE_RUNNING);
                }
            }
        }
        else
        {
            
        }
    }

    void SetBoardState(int iBoardState)
    {
        m_iBoardState = iBoardState;
        if (m_bIsMP == false)
        {
            switch (m_iBoardState)
            {
                case BOARD_STATE_INITIALISE:
                    break;

                case BOARD_STATE_PROGRESS_ROUND:
                    // The first stage runs after AnimationSpacingTime; later gaps are set by the
                    // stages themselves.
                    m_fStateTimer = AnimationSpacingTime;
                    break;

                case BOARD_STATE_RUNNING:

                    // Stars are given only after a won game (level_EndState 1) with hearts left.
                    // Stars = hearts - 1, so 3 hearts gives 2 stars.
                    if (globals.returned_from_game)
                    {
                        if (globals.result_hearts > 0)
                        {
                            if (globals.level_EndState == 1)
                            {
                                int oldStars = saveDataManager.gameData.sp_stars_data.GetStars(globals.levelDetail_currentList);
                                // The new result is saved only if it beats the stored one: old 1
                                // and 3 hearts gives 1 < 2, so 2 stars are saved; old 2 keeps 2.
                                if (oldStars < globals.result_hearts-1)
                                {

                                    // The total is checked before saving, so this message appears
                                    // only when the player earns stars for the first time.
                                    if (saveDataManager.GetTotalStarScore() == 0)
                                    {
                                        popupManager.Instance.PopupNotification("Collect STAR POINTS to earn achievements and climb the high score tables!", null);
                                    }

                                    // save new star score to user
                                    saveDataManager.gameData.sp_stars_data.SetStars(globals.levelDetail_currentList, globals.result_hearts-1);

                                    // Posted after SetStars so that the leaderboard gets the new
                                    // total.
                                    CoreFramework.GlobalDirector.Service<FrameworkOverlay.LeaderboardService>().SetNewScore("TopScore", saveDataManager.GetTotalStarScore());

                                    // show animation sequence
                                    m_pTiles[globals.levelDetail_currentList].SetStars(globals.result_hearts-1);

                                    m_levelDetailScreen.ShowHeadeStarScore();

                                    // When LevelComplete reports true, the bonus badge intro
                                    // plays, and its callback then starts the outro.
                                    if(saveDataManager.gameData.sp_stars_data.LevelComplete())
                                    {
                                        bonusPointBadge.SetActive(true);
                                        bonusPointBadge.GetComponent<Animator>().PlayAnimation("LevelDetail_Perfect_Intro", BonusBadgeIntroAnimDone);
                                    }
                                }
                            }
                        }
                    }
                    


                    break;
            }
        }
        else
        {
            switch (m_iBoardState)
            {
                case BOARD_STATE_INITIALISE:
                    break;

                case BOARD_STATE_PROGRESS_ROUND:
                    m_fStateTimer = AnimationSpacingTime;
                    break;

                case BOARD_STATE_RUNNING:

                   
                    

                    break;
            }
        }
    }

    public void  StarsCeremonyOKButtonClicked()
    {
        // Shows the stars earned in the last game on its tile, then plays the ceremony's outro
        // animations.
        m_pTiles[globals.levelDetail_currentList].SetStars(globals.result_hearts-1);
        starsCeremony.Remove();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_iBoardState == BOARD_STATE_PROGRESS_ROUND)
        {
            // At -1 the countdown is paused until tileUnlockedAnimCallback moves the board on.
            if (m_fStateTimer != -1)
            {
                m_fStateTimer -= Time.deltaTime;
                if (m_fStateTimer <= 0.0f)
                {
                    ShowNextProgressStageSP();
                }
            }
        }
        else if(m_iBoardState == BOARD_STATE_RUNNING)
        {
            // While running, each lost tile is checked every frame; one whose wait is over is
            // unlocked and animated.
            for (int i = 0; i < 15; ++i)
            {
                m_pTiles[i].CheckForTileUnlock(true);
            }
        }
    }

    public void ShowNextProgressStageSP()
    {
        // Stage 0 plays the win or fail animation on the tile just played. Stage 1 either unlocks
        // neighbours (win) or returns control (loss). Nothing handles later stages, because the
        // board state has changed by then.
        switch (m_iProgressRoundStage)
        {
            case 0:
                if (globals.level_EndState == 1)
                {
                    saveDataManager.gameData.sp_level_data.SetLevelState(globals.levelDetail_currentList, 1);
                    m_pTiles[globals.levelDetail_currentList].SetState(1, true);
                    m_pTiles[globals.levelDetail_currentList].PauseAnim(false);
                    // Stage 1 follows 4 seconds later, leaving time for the tile animation.
                    m_fStateTimer = 4.0f;  // LONGER for wait period for BONUS star animation
                }
                else
                {
                    saveDataManager.gameData.sp_level_data.SetLevelState(globals.levelDetail_currentList, 2);
                    m_pTiles[globals.levelDetail_currentList].SetState(2, true);
                    m_pTiles[globals.levelDetail_currentList].PauseAnim(false);
                    m_fStateTimer = 4.0f;  // LONGER for wait period for BONUS star animation
                }
                break;

            case 1:
                if (globals.level_EndState == 1)
                {
                    saveDataManager.gameData.sp_level_data.SetLevelState(globals.levelDetail_currentList, 1);
                    Vector2 vPos = m_pTiles[globals.levelDetail_currentList].GetGridPos();
                    m_iTileUnlocked = -1;

                    // Tries the four side neighbours. For the tile at column 0, row 4, only (1,4)
                    // = tile 13 and (0,3) = tile 9 are in range.
                    UnlockTile((int)vPos.x - 1, (int)vPos.y);
                    UnlockTile((int)vPos.x + 1, (int)vPos.y);
                    UnlockTile((int)vPos.x, (int)vPos.y - 1);
                    UnlockTile((int)vPos.x, (int)vPos.y + 1);

                    // Only the last unlocked tile gets the callback. With no unlock, the callback
                    // runs at once, so the board always reaches the running state.
                    if (m_iTileUnlocked != -1)
                    {
                        m_pTiles[m_iTileUnlocked].SetAnimEndCallback(tileUnlockedAnimCallback);
                        m_iTileUnlocked = -1;
                    }
                    else
                    {
                        tileUnlockedAnimCallback(0);
                    }
                    // Stops the countdown so this stage is not repeated while the unlock animation
                    // plays.
                    m_fStateTimer = -1;
                }
                else
                {
                    // Loss path: resumes all tiles, saves, shows the fail hint once (a tutorial
                    // popup on level 0, otherwise a notification), then tries an interstitial.
                    for (int i = 0; i < 15; ++i)
                    {
                        m_pTiles[i].PauseAnim(false);
                    }

                    SetBoardState(BOARD_STATE_RUNNING);
                    globals.SaveLevelProgress();

                    if(globals.shown_fail_message == false)
                    {
                        if (globals.levelMap_SelectedLevel == 0)
                        {
                            GameObject.Find("CeremonyManager").GetComponent<ceremonyManager_Script>().RunPopup_Tutorial(4, null);
                        }
                        else
                        {
                            popupManager.Instance.PopupNotification("Tap on any red icons to see when you can try again.", null);
                        }
                        globals.shown_fail_message = true;
                    }
                    

                    TryShowInterstitial();
                }

                // Runs after either result so the header shows the updated lists-left count.
                m_levelDetailScreen.ShowHeaderListsLeft();

                break;
        }

        ++m_iProgressRoundStage;
    }

    /// <summary>
    /// Called when a tile's unlock animation ends, or directly when nothing was unlocked. It
    /// resyncs every tile from the save data before the board accepts taps.
    /// </summary>
    void tileUnlockedAnimCallback(int result)
    {
        for(int i = 0; i < 15; ++i)
        {
            m_pTiles[i].PauseAnim(false);
        }

        for(int i = 0; i < 15; ++i)
        {
            m_pTiles[i].SetState(saveDataManager.gameData.sp_level_data.GetLevelState(i));
        }


        SetBoardState(BOARD_STATE_RUNNING);

        // Unlocking the next level offers a hint for a rewarded ad when one is ready; both answers
        // lead to the map screen.
        if( saveDataManager.gameData.sp_level_data.HasUnlockedNextLevel() )
        {
            if (GlobalDirector.Service<AdService>().AreRewardedAdsReady())


            {
                popupManager.Instance.PopupQuestion(
                    "Good Job!\n\nYou unlocked a new level!\n\nWatch video now to earn an extra hint?", 
                    OnWatchAdForHints,OnUnlockedNextLevel,  
                    "WATCH", "SKIP");
            }
            else
            {
                popupManager.Instance.PopupNotification("Next Level Unlocked!", OnUnlockedNextLevel);
            }
            m_bGameWon = true;

            // Raises the interstitial counter without showing an ad, so the next
            // TryShowInterstitial call comes closer to showing one.
            globals.NumGamesPlayed++;
        }
        else if(saveDataManager.gameData.sp_level_data.HasUnlockedLastLevel())
        {
            popupManager.Instance.PopupNotification("You've completed the level!", OnCompletedLevel);
            m_bGameWon = true;

            globals.NumGamesPlayed++;
        }
        else
        {
            //
            // check if we should show Interstitial
            //
            TryShowInterstitial();
        }


        // Saves once at the end so that the new states and unlock flags are kept whichever branch
        // ran.
        globals.SaveLevelProgress();
    }

    public void OnWatchAdForHints()
    {
        GlobalDirector.Service<AdService>().ShowRewardedAd(OnLevelCompleteAdFinished);
    }

    /// <summary>
    /// A hint is added only for a fully watched ad; the map screen loads either way.
    /// </summary>
    public void OnLevelCompleteAdFinished(bool finshedWatching)
    {
        if (finshedWatching == true)
        {
            // Give hint for watching the video
            saveDataManager.Instance.PlayerData.AddHints(1);
        }

        OnUnlockedNextLevel();
    }

    /// <summary>
    /// Counts calls and shows an ad on the third: counter 1 becomes 2 with no ad, then 3 shows an
    /// ad and resets the counter to 0.
    /// </summary>
    public void TryShowInterstitial()
    {
        globals.NumGamesPlayed++;
        if (globals.NumGamesPlayed >= 3)
        {
            globals.NumGamesPlayed = 0;
            CoreFramework.GlobalDirector.Service<FrameworkOverlay.AdService>().ShowInterstitial(null);
        }
    }

    public void OnPopupAnswerOK()
    {

    }

    public void OnPlayerWonOK()
    {
        SceneManager.LoadScene("Menu_Multiplayer");
    }

    public void OnUnlockedNextLevel()
    {
        SceneManager.LoadScene("Menu_MapScreen");
    }

    public void OnCompletedLevel()
    {
        //
        //  Beat all levels
        //
        SceneManager.LoadScene("Menu_MapScreen");
    }

    public void Exit()
    {
        m_iBoardState = BOARD_STATE_EXITING;
    }

    public void StartLevel()
    {
    }

    // called by levelDetailScript, when user clicks on a tile. so the panel can
    // check the state of the list, and take approiate action (e.g. show tiemr for
    // tile unlocking, show tile unlock popup etc.)
    public void ShowPopup(levelDetail_TileScript tileClicked)
    {
        // A lost tile offers an early unlock: by rewarded ad when one is ready, otherwise for 5
        // credits. The text includes the remaining wait time.
        if (tileClicked.GetState() == levelDetail_TileScript.TILE_STATE_LOST)
        {
            string sQuestionString;
            string unlockTime = saveDataManager.gameData.GetTileUnlockTimeAsString(globals.levelMap_SelectedLevel, tileClicked.GetIndex(), true);

            // Stored before the popup opens because the answer handlers act on this tile later.
            m_selectedTile = tileClicked;
            if (GlobalDirector.Service<AdService>().AreRewardedAdsReady())
            {
                sQuestionString = "Watch advert to unlock now or wait " + unlockTime + " to replay?";
                popupManager.Instance.PopupQuestionUnlockTile(sQuestionString, OnPopupAnswerYes_Video, OnPopupAnswerNo, "WATCH", "WAIT");
            }
            else
            {
                sQuestionString = "Unlocking in " + unlockTime + ". Do you want to unlock this now for 5 credits?\n\nYou have " + saveDataManager.Instance.PlayerData.GetCredits() + " Credits remaining";
                popupManager.Instance.PopupQuestionUnlockTile(sQuestionString, OnPopupAnswerYes, OnPopupAnswerNo, "YES", "NO");
            }
        }

        if (tileClicked.GetState() == levelDetail_TileScript.TILE_STATE_LOCKED)
        {
            popupManager.Instance.PopupNotification("Unlock this by completing other lists", OnPopupAnswerOK);
        }
    }

    public void OnPopupAnswerYes_Video()
    {
        CoreFramework.GlobalDirector.Service<FrameworkOverlay.AdService>().ShowRewardedAd(OnAdFinished);

    }

    /// <summary>
    /// Only a fully watched ad unlocks the tile. The state goes to 3 (unlocked) and is saved
    /// through both globals and the level data.
    /// </summary>
    public void OnAdFinished(bool finshedWatching)
    {
        if (finshedWatching == true)
        {
            // Ad finished all the way through unlock list!
            saveDataManager.gameData.sp_level_data.SetLevelState(m_selectedTile.GetIndex(), 3);
            globals.SaveLevelProgress();
            saveDataManager.gameData.sp_level_data.Save();

            m_selectedTile.Deselect();
            m_selectedTile.SetState(3);
        }
    }

    public void OnPopupAnswerYes()
    {
        // When UseCredits(5) returns false, the player is offered the store instead, and nothing
        // changes.
        if( saveDataManager.Instance.PlayerData.UseCredits(5) )
        {
            m_selectedTile.Deselect();

            m_selectedTile.SetState(3);
            saveDataManager.gameData.sp_level_data.SetLevelState(m_selectedTile.GetIndex(), 3);
            globals.SaveLevelProgress();
            saveDataManager.gameData.sp_level_data.Save();

            AnalyticsManager.Instance.PurchaseListUnlock(m_selectedTile.GetIndex());
            MetricsService analytics = GlobalDirector.Service<MetricsService>();
            
        }
        else
        {
            popupManager.Instance.PopupQuestion(
                "You do not have enough credits to unlock this list. Do you want to go to the Store page?", 
                GoToStore, null, "YES", "NO");
        }
    }

    public void GoToStore()
    {
        SceneManager.LoadScene("Menu_Store");
    }

    void OnPopupAnswerNo()
    {
        m_selectedTile.Deselect();
    }

    /// <summary>
    /// Every tile still locked becomes unlocked; tiles in any other state are left alone.
    /// </summary>
    private void ActiveInitialTiles()
    {
        for (int i = 0; i < 15; ++i)
        {
            ActivateTile(i);
        }
    }

    void ActivateTile(int iTile)
    {
        if (m_pTiles[iTile].GetState() == levelDetail_TileScript.TILE_STATE_LOCKED)
        {
            m_pTiles[iTile].SetState(levelDetail_TileScript.TILE_STATE_UNLOCKED);
            saveDataManager.gameData.sp_level_data.SetLevelState(iTile, levelDetail_TileScript.TILE_STATE_UNLOCKED);
        }
    }

    /// <summary>
    /// Marks a tile won with its animation, unlocks its in-range side neighbours and saves. It does
    /// not register a callback or change the board state.
    /// </summary>
    public void WonGame(int iTileIndex)
    {
        m_pTiles[iTileIndex].SetState(1, true);
        m_pTiles[iTileIndex].PauseAnim(false);
        int iRow = m_pTiles[iTileIndex].GetRow();

        saveDataManager.gameData.sp_level_data.SetLevelState(iTileIndex, 1);

        Vector2 vPos = m_pTiles[iTileIndex].GetGridPos();
        
        UnlockTile((int)vPos.x - 1, (int)vPos.y);
        UnlockTile((int)vPos.x + 1, (int)vPos.y);
        UnlockTile((int)vPos.x, (int)vPos.y - 1);
        UnlockTile((int)vPos.x, (int)vPos.y + 1);

        globals.SaveLevelProgress();
    }

    /// <summary>
    /// Marks a tile lost (state 2) in the save data and on screen with the fail animation, then
    /// saves.
    /// </summary>
    public void LostGame(int iTileIndex)
    {
        saveDataManager.gameData.sp_level_data.SetLevelState(iTileIndex, 2);
        m_pTiles[iTileIndex].SetState(2, true);
        globals.SaveLevelProgress();
    }

    /// <summary>
    /// Silent neighbour unlock used when rebuilding from save data. It plays no animation and does
    /// not set m_iTileUnlocked. Coordinates outside 0–2 by 0–4 are ignored.
    /// </summary>
    public void UnlockTileCheck(int x, int y)
    {
        // don't do anything if coords out of range
        if (x < 0 || x > 2)
            return;
        if (y < 0 || y > 4)
            return;

        int iTile = y * 3 + x;
        if (m_pTiles[iTile].GetState() == levelDetail_TileScript.TILE_STATE_LOCKED)
        {
            m_pTiles[iTile].SetState(levelDetail_TileScript.TILE_STATE_UNLOCKED);
            saveDataManager.gameData.sp_level_data.SetLevelState(iTile, 3);
        }
    }

    /// <summary>
    /// Animated neighbour unlock. It resumes the tile's animator and records the tile in
    /// m_iTileUnlocked, so that with several unlocks the last one gets the callback.
    /// </summary>
    public void UnlockTile(int x, int y)
    {
        // don't do anything if coords out of range
        if (x < 0 || x > 2)
            return;
        if (y < 0 || y > 4)
            return;

        int iTile = y * 3 + x;


        // Only locked tiles change, so won, lost or unlocked neighbours keep their state.
        if (m_pTiles[iTile].GetState() == levelDetail_TileScript.TILE_STATE_LOCKED)
        {
            // change tile state to flashing/active
            m_pTiles[iTile].SetState(levelDetail_TileScript.TILE_STATE_UNLOCKED, true);
            saveDataManager.gameData.sp_level_data.SetLevelState(iTile, 3);
            m_pTiles[iTile].PauseAnim(false);

            m_iTileUnlocked = iTile;
        }
    }

    /// <summary>
    /// Clears the text and play button on every tile before the tapped tile shows its own.
    /// </summary>
    public void ClickedTile()
    {
        for(int i = 0; i < m_pTiles.Length; ++i)
        {
            m_pTiles[i].Deselect();
        }
    }

    /// <summary>
    /// Multiplayer row helpers: they act on the three small tiles until the row is cleared, then on
    /// that row's wide tile, so m_pWideTiles must exist.
    /// </summary>
    void ActivateRowForPlayer(int iRow, int iPlayer, bool bAnimate = false)
    {
        if (m_bClearedRows[iRow] == false)
        {
            // set all tiles in row to owner/active

            for (int i = 0; i < 3; ++i)
            {
                m_pTiles[(iRow*3)+i].SetState(levelDetail_TileScript.TILE_STATE_UNLOCKED);
                m_pTiles[(iRow*3)+i].SetOwner(iPlayer);
                if (bAnimate)
                {
                    m_pTiles[(iRow*3)+i].PauseAnim(false);
                }
            }
            

        }
        else
        {
            m_pWideTiles[iRow].SetActive();
        }

    }

    void SetRowFlashing(int iRow, int iPlayer)
    {
        if (m_bClearedRows[iRow] == false)
        {
            for (int i = 0; i < 3; ++i)
            {
                m_pTiles[(iRow*3)+i].SetFlashing();
            }
        }
        else
        {
            m_pWideTiles[iRow].SetFlashing();
        }
    }

    /// <summary>
    /// Marks the row cleared, hides its three tiles and shows the wide tile with the player, star
    /// index 0 and the level data of tile 0.
    /// </summary>
    void SetRowCleared(int iRow, int iPlayer, int iSubject)
    {
        m_bClearedRows[iRow] = true;

        for (int i = 0; i < 3; ++i)
        {
            m_pTiles[(iRow*3)+i].Hide();
        }


        int iStar = 0;

        if (iStar == -1)
        {
            iStar = 0;
        }

        // show wide tile
        m_pWideTiles[iRow].Show(iPlayer, iStar, m_pTiles[iStar].GetLevelData());
    }

    /// <summary>
    /// Resumes the three tiles of a row, letting their frozen enter animation play.
    /// </summary>
    public void RowAppear(int iRow)
    {
        for (int i = 0; i < 3; ++i)
        {
            m_pTiles[(iRow*3)+i].PauseAnim(false);
        }
    }

    /// <summary>
    /// Rebuilds the board from the save data without animation. It restores states, unlocks locked
    /// tiles, then gives each won tile its stars and silently unlocks its neighbours.
    /// </summary>
    public void SetupSPTiles()
    {
        for (int l = 0; l < 15; l++)
        {
            m_pTiles[l].SetState(saveDataManager.gameData.sp_level_data.GetLevelState(l));
        }
        ActiveInitialTiles();

        for (int l = 0; l < m_pTiles.Length; l++)
        {
            if (m_pTiles[l].GetState() == levelDetail_TileScript.TILE_STATE_WON)
            {
                m_pTiles[l].SetStars(saveDataManager.gameData.sp_stars_data.GetStars(l));

                Vector2 vPos = m_pTiles[l].GetGridPos();
                UnlockTileCheck((int)vPos.x - 1, (int)vPos.y);
                UnlockTileCheck((int)vPos.x + 1, (int)vPos.y);
                UnlockTileCheck((int)vPos.x, (int)vPos.y - 1);
                UnlockTileCheck((int)vPos.x, (int)vPos.y + 1);
            }
        }
    }

    /// <summary>
    /// Any state other than running counts as animating, so tiles ignore taps during init, the
    /// progress stages and exit.
    /// </summary>
    public bool IsAnimating()
    {
        if (m_iBoardState != BOARD_STATE_RUNNING)
        {
            return true;
        }

        return false;
    }

    public bool IsExiting()
    {
        if (m_iBoardState == BOARD_STATE_EXITING)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs when the badge intro animation ends and moves the badge on to its outro.
    /// </summary>
    public void BonusBadgeIntroAnimDone()
    {
        bonusPointBadge.GetComponent<Animator>().Play("LevelDetail_Perfect_Outro");
    }
}
