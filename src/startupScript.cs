/*
 * Drives app startup: it sets screen rotation, input and the random seed, initialises the game's
 * services, then runs login as a queue of state codes. OnConnected builds the queue in
 * m_LoginStates from the online status and saved flags. SetLoginState starts the work for the head
 * state and shows its loading text. Each step's callback calls NextLoginState, which drops the
 * head and starts the next state, until LOGINSTATE_COMPLETE loads the first menu scene. Some
 * failed network steps show a dialog that either retries the head state or, through
 * ContinueOffline, jumps straight to completion.
 */
using System;
using System.Collections.Generic;
using CoreFramework;
using FrameworkOverlay;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class startupScript : MonoBehaviour {
    // Login states
    private const int LOGINSTATE_NONE = -1;
    /// <summary>
    /// These numbers only identify states; the order in which they run is set by the list built in
    /// OnConnected.
    /// </summary>
    private const int LOGINSTATE_LOGGING_IN = 0;
    private const int LOGINSTATE_GET_ACCOUNT = 1;    
    private const int LOGINSTATE_GET_FRIENDS = 2;  
    private const int LOGINSTATE_UPLOAD_SAVEDATA = 3;
    private const int LOGINSTATE_CREDIT_CHECK = 4;
    private const int LOGINSTATE_MULTIPLAYER_DATA = 5;
    private const int LOGINSTATE_GET_GAME_DATA = 6;
    private const int LOGINSTATE_COMPLETE = 7;
    private const int LOGINSTATE_RELINK_DEVICE_ID = 8;
    private const int LOGINSTATE_GET_GAME_DETAILS = 10;
    private const int LOGINSTATE_GET_IAP_STORE = 11;
    private const int LOGINSTATE_GET_PURCHASES = 12;

    [SerializeField]
    private StartupLocalDirector m_startupLocalDirector;
    /// <summary>
    /// Queue of pending state codes, where index 0 is the state now running; it is null until
    /// OnConnected creates it.
    /// </summary>
    private List<int> m_LoginStates;
    /// <summary>
    /// Holds the last state given to SetLoginState; the queue, not this field, decides what runs
    /// next.
    /// </summary>
    private int m_iLoginState = LOGINSTATE_NONE;

    // Use this for initialization
    void Start()
    {
        // Everything in this block waits until GlobalDirector is ready, and the login sequence
        // starts only after all of it has run.
        GlobalDirector.CallWhenReady(() =>
        {
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;

            // Seeds Unity's random generator from the clock ticks cast to int, so each launch gets
            // a different sequence.
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
            saveDataManager.Instance.SetGameActive(false);
            Input.multiTouchEnabled = false;

            IAPButton.IAPButtonStoreManager.Instance.HasProductInCatalog(string.Empty);

            globals.GenerateUniqueDeviceID();
            globals.initalise();
            levelData.LoadLevelData();
            socialManager.Instance.Init();

            // Players who have bought anything have ads disabled here at startup, as well as at
            // purchase time.
            if (saveDataManager.Instance.PlayerData.HasPurchased())
            {
                GlobalDirector.Service<AdService>().DisableAds();
            }

            tapjoyScript.Instance.Connect();

            Inventory.Instance.Init();
            saveDataManager.Instance.Init();
            saveDataManager.Instance.SetupTimeDataLocal();
     

            AnalyticsManager.Instance.CreateUnityService();
            playfabManager.Instance.Initialise();

            // This state is never queued; it waits for the connection and then calls OnConnected,
            // which builds the queue.
            SetLoginState(LOGINSTATE_LOGGING_IN);
        });
    }

    /// <summary>
    /// Awake runs before Start, so vsync is off and the 60 fps target is set before any startup
    /// work; the logs show the values as they were before.
    /// </summary>
    private void Awake()
    {
        Debug.Log("VSYNC = " + QualitySettings.vSyncCount );
        Debug.Log( "Target FPS = " + Application.targetFrameRate );

       QualitySettings.vSyncCount = 0;
       Application.targetFrameRate = 60;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void SetLoginState(int loginState)
    {
        Debug.Log("Set Login State = " + loginState);
        // Each case starts one step and returns, and its callback later advances the queue, so
        // only one step is in flight at a time.
        m_iLoginState = loginState;

        switch (loginState)
        {
            case LOGINSTATE_LOGGING_IN:
                //Call when we're connected.
                popupManager.Instance.PopupLoading_SetText("CONNECTING");
                m_startupLocalDirector.CallWhenConnected(()=>
                {
                    OnConnected();
                });
                break;

            case LOGINSTATE_CREDIT_CHECK:
                popupManager.Instance.PopupLoading_SetText("VALIDATING DATA");
                saveDataManager.Instance.CheckCredits(creditCheckResult);
                break;

            case LOGINSTATE_MULTIPLAYER_DATA:
                popupManager.Instance.PopupLoading_SetText("GETTING MATCH DATA");
                playfabManager.Instance.GetMultiplayerData(mpDataResult, false);
                break;

            case LOGINSTATE_GET_GAME_DETAILS:
                popupManager.Instance.PopupLoading_SetText("GETTING GAME DETAILS");
                playfabManager.Instance.GetGameDetails(gameDetailsResult);
                break;

            case LOGINSTATE_GET_IAP_STORE:
                popupManager.Instance.PopupLoading_SetText("GETTING GAME STORE");
                // The store request reuses gameDetailsResult, so a failure here shows the same
                // retry dialog as the game-details step.
                playfabManager.Instance.GetGameStore(gameDetailsResult);
                break;

            case LOGINSTATE_GET_PURCHASES:
                // With nothing pending, the step finishes at once by advancing the queue
                // synchronously.
                if (!IAPButton.IAPButtonStoreManager.Instance.HasPendingPurchases())
                {
                    NextLoginState(true);
                }
                else
                {
                    popupManager.Instance.PopupLoading_SetText("PROCESSING PURCHASES");
                    IAPButton.IAPButtonStoreManager.Instance.ProcessPendingPurchases( processPurchasesResult );
                }
                break;
            // Final state: after the loading popup is removed, a new day goes to the daily reward
            // scene; otherwise mode selection loads and the game is marked active.
            case LOGINSTATE_COMPLETE:
                popupManager.Instance.PopupLoadingDestroy();
                if (saveDataManager.Instance.IsNewDay())
                {
                    SceneManager.LoadScene("Menu_DailyReward");
                }
                else
                {
                    SceneManager.LoadScene("Menu_SP_MP_Select");
                    saveDataManager.Instance.SetGameActive(true);
                }
                break;

            case LOGINSTATE_GET_ACCOUNT:
                popupManager.Instance.PopupLoading_SetText("GETTING ACCOUNT INFO");
                playfabManager.Instance.GetPlayerAccount(accountInfoRecieved);

                break;

            case LOGINSTATE_UPLOAD_SAVEDATA:
                popupManager.Instance.PopupLoading_SetText("UPLOADING GAME DATA");
                saveDataManager.Instance.UploadAllGameData(uploadSaveDataCallback);
                break;

            case LOGINSTATE_GET_GAME_DATA:
                popupManager.Instance.PopupLoading_SetText("GETTING GAME DATA");
                saveDataManager.Instance.GetGameData(gameDataRecieved);

                break;

            case LOGINSTATE_RELINK_DEVICE_ID:
                popupManager.Instance.PopupLoading_SetText("RELINKING ACCOUNT");
                playfabManager.Instance.RelinkAccount(relinkAccountCallback);
                break;

            case LOGINSTATE_GET_FRIENDS:
                popupManager.Instance.PopupLoading_SetText("GETTING FRIENDS");
                playfabManager.Instance.GetFriends(friendsRecieved);

                break;
        }        
    }

    private void relinkAccountCallback(bool success)
    {
        if (success)
        {
            // Deleting the flag keeps OnConnected from queuing the relink step on a later
            // connection.
            PlayerPrefs.DeleteKey("relink_account");
            NextLoginState();
        }
        else
        {
            ShowNoConnectionDialog();
        }
    }

    private void friendsRecieved(bool success)
    {
        // The friends result is ignored, and the sequence advances either way.
        NextLoginState();
    }

    private void gameDataRecieved(bool success)
    {
        if (!success)
        {
            ShowNoConnectionDialog(true);
        }
        else
        {
            NextLoginState();
        }
    }

    private void uploadSaveDataCallback(bool success)
    {
        if (success)
        {
            //no longer got unsaved data
            saveDataManager.Instance.MarkDataUploaded();
        }
        else
        {
            // A failed upload removes the credit-check state from the queue so that step is
            // skipped; the sequence still continues.
            m_LoginStates.Remove(LOGINSTATE_CREDIT_CHECK);
        }

        NextLoginState();
    }

    private void accountInfoRecieved(bool success)
    {
        if (!success)
        {
            ShowNoConnectionDialog(true);
        }
        else
        {
            NextLoginState();
        }
    }


    public void creditCheckResult(bool success)
    {
        // The credit check result is ignored, and the sequence advances either way.
        NextLoginState();
    }

    public void mpDataResult(bool success)
    {
        if( success == false )
        {
            ShowNoConnectionDialog();
        }
        else
        {
            NextLoginState();
        }
    }

    public void gameDetailsResult(bool success)
    {
        if (success == false)
        {
            ShowNoConnectionDialog();
        }
        else
        {
            NextLoginState();
        }
    }

    public void processPurchasesResult()
    {
        // Advances whatever the outcome of the purchase processing.
        NextLoginState();
    }

    public void NextLoginState( bool removeFirst = true )
    {
        if (removeFirst)
        {
            // removeFirst is false only when the head has not run yet, as at the start of a new
            // queue or on a retry. Example: with queue [11, 12, 7] after 11 succeeds, removing
            // index 0 leaves [12, 7] and state 12 runs.
            m_LoginStates.RemoveAt(0);
        }

        SetLoginState(m_LoginStates[0]);
    }

    public void OnConnected()
    {
        // A new list is built on each connection, so a repeated connection starts a fresh queue.
        m_LoginStates = new List<int>();

        //only grab game data if we're online
        if (GlobalDirector.Service<ConnectionService>().m_isOnline)
        {
            // The relink flag is deleted by relinkAccountCallback on success; when present, relink
            // runs before any data is fetched.
            if (PlayerPrefs.HasKey("relink_account"))
            {
                m_LoginStates.Add(LOGINSTATE_RELINK_DEVICE_ID);
            }



            // Server game data is fetched only while the synced flag is absent.
            if (!PlayerPrefs.HasKey("savedata_synced_server"))
            {
                m_LoginStates.Add(LOGINSTATE_GET_GAME_DATA);
            }

            m_LoginStates.Add(LOGINSTATE_GET_IAP_STORE);
            m_LoginStates.Add(LOGINSTATE_GET_PURCHASES);

            // Upload is queued only when there is pending local data, and it comes before the
            // credit check, which its failure callback removes from the queue.
            if (saveDataManager.Instance.HasPendingData())
            {
                m_LoginStates.Add(LOGINSTATE_UPLOAD_SAVEDATA);
            }

            m_LoginStates.Add(LOGINSTATE_GET_GAME_DETAILS);

            m_LoginStates.Add(LOGINSTATE_CREDIT_CHECK);
            m_LoginStates.Add(LOGINSTATE_MULTIPLAYER_DATA);
        }

        // Offline, the queue is only [7], so the player goes straight to the menus; online with
        // every condition true, the order is 8, 6, 11, 12, 3, 10, 4, 5, 7.
        m_LoginStates.Add(LOGINSTATE_COMPLETE);

        // false because the head state has not run yet.
        NextLoginState( false );
    }

    /// <summary>
    /// Offline mode is offered only when a PlayFab ID exists and noContinue is false; otherwise
    /// retry is the only choice, as for account and game-data failures, which pass noContinue.
    /// </summary>
    private void ShowNoConnectionDialog( bool noContinue = false )
    {
        //if we've never logged in before then there is no "continue offline" mode
        if (playfabManager.Instance.PlayFabId == string.Empty || noContinue)
        {
            popupManager.Instance.PopupNotification("YOU DO NOT APPEAR TO HAVE A WORKING INTERNET CONNECTION, THIS IS REQUIRED THE FIRST TIME YOU LOG IN.", RetryLastState);
        }
        else
        {
            popupManager.Instance.PopupQuestion("YOU DO NOT APPEAR TO HAVE A WORKING INTERNET CONNECTION, DO YOU WISH TO CONTINUE IN OFFLINE MODE?", ContinueOffline, RetryLastState, "YES", "NO");
        }
    }

    private void ContinueOffline()
    {
        // Clearing drops every remaining step, including the failed one, so only completion is
        // left.
        m_LoginStates.Clear();
        m_LoginStates.Add(LOGINSTATE_COMPLETE);

        NextLoginState( false );

    }

    void RetryLastState()
    {
        // Reruns the head state, which is the failed step because it was never removed.
        NextLoginState( false );
    }
}
