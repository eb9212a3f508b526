/*
 * A persistent singleton that builds each popup from its prefab, parented under itself. It tracks
 * the busy, loading and wait instances so they can be updated or removed later. Other scripts
 * reach it through Instance, and each Popup method instantiates and configures its prefab in one
 * step. Update polls the saved multiplayer data every few seconds outside the three game scenes.
 * When a friend challenge or match update is found, it raises a question whose yes answer opens
 * the online multiplayer menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class popupManager : MonoBehaviour 
{
    // Static Singleton object
    static popupManager instance = null;	
    /// <summary>
    /// Assigned in Awake; before that it is null.
    /// </summary>
    public static popupManager Instance { get { return instance; } }

    public GameObject popupQuestionPrefab;
    public GameObject popupNotificatoinPrefab;
    public GameObject popupBuyHintsPrefab;
    public GameObject popupTutorialPrefab;
    public GameObject popupWaitPrefab;
    public GameObject popupRateApp;
    public GameObject popupBusyPrefab;
    public GameObject popupLoadingPrefab;
    public GameObject popupFacebookLogin;
    public GameObject popupFacebookAccount;
    public GameObject popupAccountClash;
    public GameObject popupDeviceClash;
    public GameObject popupChallengeFriend;
    public GameObject popupListStart;
    public GameObject popupMPGameWin;
    public GameObject popupMPGameLose;
    public GameObject popupSearchingGame;
    public GameObject popupMatchFound;
    public GameObject popupDrawMPGame;
    public GameObject popupPurchaseCeremony;

    /// <summary>
    /// These hold only the most recent popup of each tracked kind; the other popups are not tracked
    /// here.
    /// </summary>
    private GameObject popupFacebookLoginInstance;
    private GameObject popupBusyInstance;
    private GameObject popupLoadingInstance;
    private GameObject popupWaitInstance;
    /// <summary>
    /// Starts at 1, so the first check runs about a second after start. After that it is reset to
    /// 5, giving a check roughly every five seconds.
    /// </summary>
    private float updateTimer = 1;

    private void Awake()
    {
        // Singleton behavior where there can only be one of the object
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // Popups are children of this object, so they also survive scene loads unless they are
        // destroyed.
        DontDestroyOnLoad(gameObject);
    }

    void Start ()
	{
	}
	
	void Update () 
	{
        updateTimer -= Time.deltaTime;
        if (updateTimer < 0)
        {
            string scene = SceneManager.GetActiveScene().name;
            // No notices are raised in the three game scenes; the timer still resets, so the check
            // is retried five seconds later.
            if(scene != "Match_Game" && scene != "Sort_Game" && scene != "Select_Game")
            {
            
                if (saveDataManager.Instance.multiplayerData != null)
                {
                    // Check if I have been challenged by a friend
                    if (saveDataManager.Instance.multiplayerData.HasNewFriendChallenge())
                    {
                        // Do a popup notification here
                        PopupQuestion("You have been challenged. Go there now?",MultiplayerGameUpdateCallback,null);
                    }

                    if (saveDataManager.Instance.multiplayerData.HasMatchUpdated())
                    {
                        // Only the match flag is cleared here, so each match update raises its
                        // notice once.
                        saveDataManager.Instance.multiplayerData.SetMatchUpdated(false);
                        // Do a popup notification here
                        PopupQuestion("One of your versus matches is waiting for you. Go there now?", MultiplayerGameUpdateCallback, null);
                    }
                }
            }

            updateTimer = 5;
        }
    }

    public void MultiplayerGameUpdateCallback()
    {
        SceneManager.LoadScene("Menu_MultiplayerOnline");
    }

    public void PopupQuestion(string text, System.Action Yes_CB, System.Action No_CB, string yesText = "YES", string noText = "NO")
    {
        // The instance keeps the prefab's local layout under the manager rather than its world
        // position.
        GameObject p = Instantiate(popupQuestionPrefab, transform, false);
        p.GetComponent<popupQuestionScript>().SetCallbacks(Yes_CB, No_CB, text);
        p.GetComponent<popupQuestionScript>().SetButtonText(yesText, noText);
    }

    public void PopupQuestionUnlockTile(string text, System.Action yesCB, System.Action noCB, string yes = "YES", string no = "NO")
    {
        GameObject p = Instantiate(popupQuestionPrefab, transform, false);
        p.GetComponent<popupQuestionScript>().SetTileCallbacks(yesCB, noCB, text, yes, no);
    }

    public void PopupNotification(string text, System.Action OK_CB = null)
    {
        GameObject p = Instantiate(popupNotificatoinPrefab, transform, false);        
        // The notification prefab carries the same question script, configured with a single OK
        // action.
        p.GetComponent<popupQuestionScript>().SetOKCallbacks(OK_CB, text);
    }

    public void PopupBuyHints(System.Action OnBuyHintsDismissed, System.Action UpdateHints)
    {
        GameObject p = Instantiate(popupBuyHintsPrefab, transform, false);        
        p.transform.GetComponent<popup_BuyHintsScript>().Init( OnBuyHintsDismissed, UpdateHints );
    }

    public void PopupPurchase(string text, System.Action<bool,int> purchase_CB, int cost, System.Action cancel_CB = null)
    {
        GameObject p = Instantiate(popupQuestionPrefab, transform, false);
        p.GetComponent<popupQuestionScript>().SetPurchaseCallbacks(purchase_CB, cancel_CB, text, cost);
    }

    public void PopupWait(string text)
    {
        // Only one wait popup exists at a time; a call while one is showing is ignored, text
        // included.
        if (popupWaitInstance == null)
        {
            popupWaitInstance = Instantiate(popupWaitPrefab, transform, false);
            popupWaitInstance.GetComponent<popupBusyScript>().SetText(text);
        }
    }
    public void DestroyWaitPopup()
    {
        if (popupWaitInstance != null)
        {
            // Unity's null check reports a destroyed object as null, so a later PopupWait can
            // create a fresh one.
            Destroy(popupWaitInstance);
        }
    }

    public void PopupRateApp()
    {
        GameObject p = Instantiate(popupRateApp, transform, false);
    }

    public GameObject PopupBusy(string text = "")
    {
        // Unlike PopupWait, each call makes another popup; the field then points only at the
        // newest, which is the one PopupBusyDestroy removes.
        popupBusyInstance = Instantiate(popupBusyPrefab, transform, false);
        popupBusyInstance.GetComponent<popupBusyScript>().SetText(text);
        return popupBusyInstance;
    }

    public GameObject PopupLoading(string text = "")
    {
        popupLoadingInstance = Instantiate(popupLoadingPrefab, transform, false);
        popupLoadingInstance.GetComponent<popupBusyScript>().SetText(text);
        return popupLoadingInstance;
    }

    public void PopupBusyDestroy()
    {
        if (popupBusyInstance != null)
        {
            Destroy(popupBusyInstance);
        }
    }

    public void PopupLoadingDestroy()
    {
        if (popupLoadingInstance != null)
        {
            Destroy(popupLoadingInstance);
        }
    }

    public void PopupLoading_SetText(string text)
    {
        // Updates the text of the loading popup if one is showing, or creates one with that text
        // if not.
        if (popupLoadingInstance != null)
        {
            popupLoadingInstance.GetComponent<popupBusyScript>().SetText(text);
        }
        else
        {
            PopupLoading(text);
        }
    }

    /// <summary>
    /// Follows the same update-or-create rule as PopupLoading_SetText, for the busy popup.
    /// </summary>
    public void PopupBusy_SetText(string text)
    {
        if (popupBusyInstance != null)
        {
            popupBusyInstance.GetComponent<popupBusyScript>().SetText(text);
        }
        else
        {
            PopupBusy(text);
        }
    }

    public void PopupChallengeFriend(Sprite friendSprite, string name, System.Action OKCallback)
    {
        GameObject p = Instantiate(popupChallengeFriend, transform, false);
        p.GetComponent<popupChallengeFriend>().Setup(friendSprite, name, OKCallback);
    }

    public void PopupWinMPGame(Sprite sprite, string name)
    {
        GameObject p = Instantiate(popupMPGameWin, transform, false);
        p.GetComponent<popup_WinGame>().Setup(sprite, name);
    }

    public void PopupDrawMPGame()
    {
        GameObject p = Instantiate(popupDrawMPGame, transform, false);
    }

    public void PopupLoseMPGame(Sprite sprite, string name, string loseText)
    {
        GameObject p = Instantiate(popupMPGameLose, transform, false);
        // The lose popup is driven by popupMPMatchResult, while the win popup uses popup_WinGame.
        p.GetComponent<popupMPMatchResult>().Setup(sprite, name);
        p.GetComponent<popupMPMatchResult>().SetLoseText(loseText);
    }

    public void PopupListStart()
    {
        GameObject p = Instantiate(popupListStart, transform, false);
        p.GetComponent<popupListStart>().Setup();
    }

    public void PopupSearchGame()
    {
        GameObject p = Instantiate(popupSearchingGame, transform, false);
    }

    public void PopupMatchFound()
    {
        GameObject p = Instantiate(popupMatchFound, transform, false);
    }

    public void PurchaseCeremony()
    {
        GameObject p = Instantiate(popupPurchaseCeremony, transform, false);
    }
}
