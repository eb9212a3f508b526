/*
 * Runs the multiplayer lobby screen. Start shows a busy popup, notes whether the latest game data
 * is missing, and asks the friends service for profiles. The callback builds the game list, hides
 * the empty-slot panels, and dismisses the popup unless data is still awaited. Update moves to the
 * online scene once the profiles are in and the missing data has arrived. The other methods
 * enforce the three-game limit, react to join results and track scroll movement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//Menu Multiplayer Scene Handler
public class Menu_MultiplayerScript : MonoBehaviour {

    private Menu_MultiplayerScreenScrollScript m_ScrollView;

    /// <summary>
    /// Set only when the data was missing at Start; it keeps the busy popup up and arms the scene
    /// switch in Update.
    /// </summary>
    private bool waitingForLatestData;
    /// <summary>
    /// Set inside the friends callback, so Update cannot switch scenes before the list has been
    /// built.
    /// </summary>
    private bool m_hasFriendProfiles;
    
    public GameObject noGamePanel;
    public GameObject noGamePanel2;
   
    private bool m_bScrollMoving;
    // Use this for initialization
    void Start () 
	{
		if (!globals.initialized)
		{
			globals.initalise();
			levelData.LoadLevelData();
		}
		levelData.SelectGame(0);
        
        CoreFramework.GlobalDirector.Service<FrameworkOverlay.AdService>().HideBanner();
        //Scroll View Data
        m_bScrollMoving = false;
        
        // Stays visible until the friends callback removes it, or until the scene changes when
        // data is awaited.
        popupManager.Instance.PopupBusy("Waiting for latest data...");

        //Request multiplayer games data
        if( !saveDataManager.Instance.multiplayerData.HasLatestData() )
        {
            waitingForLatestData = true;
        }

        //Pull friend data
        CoreFramework.GlobalDirector.Service<FrameworkOverlay.FriendsService>().RetrieveFriendsProfile((List<FrameworkOverlay.ProfileData> friends, List<FrameworkOverlay.ProfileData> requests) =>
        {
            // The scroll view is looked up inside the callback, so m_ScrollView stays null until
            // the friends profiles arrive.
            m_ScrollView = GameObject.Find("Vertical Scroll Snap").GetComponent<Menu_MultiplayerScreenScrollScript>();
            m_ScrollView.Init();

            m_hasFriendProfiles = true;
            
            // With one game only the first panel is hidden; with two or more both are hidden.
            if (saveDataManager.Instance.multiplayerData.GetNumGames() > 0)
            {
                noGamePanel.SetActive(false);
            }
            if (saveDataManager.Instance.multiplayerData.GetNumGames() > 1)
            {
                noGamePanel2.SetActive(false);
            }

            if (!waitingForLatestData)
            {
                popupManager.Instance.PopupBusyDestroy();
            }
        });
    }
	
	// Update is called once per frame
	void Update () 
	{
        //Switch to next scene when have updates and is currently waiting for them
		if( m_hasFriendProfiles && waitingForLatestData && saveDataManager.Instance.multiplayerData.HasLatestData() )
        {
            SceneManager.LoadScene("Menu_MultiplayerOnline");
        }
    }

    public void Init()
    {
    }

    public void StartNewGame()
    {
        // The cap counts every stored game, so with three in progress, neither a new search nor a
        // friend challenge starts.
        if (saveDataManager.Instance.multiplayerData.GetNumGames() >= 3)
        {
            popupManager.Instance.PopupNotification("You can have no more than three games in progress at once");

        }
        else
        {
            popupManager.Instance.PopupSearchGame();
        }
    }

    public void StartFriendChallenge()
    {
        if (saveDataManager.Instance.multiplayerData.GetNumGames() >= 3)
        {
            popupManager.Instance.PopupNotification("You can have no more than three games in progress at once");

        }
        else
        {
            SceneManager.LoadScene("Menu_MultiplayerFriends");
        }
    }

    public void JoinCallback(int result)
    {
        // Updates stop before any result is handled. Results other than 0, 1 and 2 therefore only
        // stop updates.
        saveDataManager.Instance.multiplayerData.StopUpdates(true);
        if (result == 0) //Success, new game
        {
            // The newly created game becomes the current one before the list-start popup opens.
            saveDataManager.Instance.multiplayerData.SetCurrentMPGame(saveDataManager.Instance.multiplayerData.CreateNewGame());
            popupManager.Instance.PopupListStart();
        }
        else if (result == 1)   //Success, existing game with attempt number
        {
            SceneManager.LoadScene("Menu_MultiplayerOnline");
        }
        else if (result == 2)   //No connection or other error
        {
            popupManager.Instance.PopupNotification("Error joining room");
        }
    }


    public void Exit()
    {
        SceneManager.LoadScene("Menu_SP_MP_Select");
    }

    /// <summary>
    /// These three handlers keep the scroll-moving flag that IsScrollMoving reports; page changes
    /// need no handling here.
    /// </summary>
    public void SelectionChangeStartEvent()
    {
        m_bScrollMoving = true;
    }

    public void SelectionPageChangedEvent(int page)
    {
    }

    public void SelectionChangeEndEvent(int page, bool shouldClick)
    {
        m_bScrollMoving = false;
    }

    public bool IsScrollMoving()
    {
        return m_bScrollMoving;
    }
}
