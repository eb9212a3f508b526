using UnityEngine;
using UnityEngine.UI;


// Popup to buy hints for in game and in menu
public class popup_BuyHintsScript : MonoBehaviour 
{
    // Delegate for when the hints are dismissed
    System.Action m_HintsDismissedCB;

    // Delegate to update hints
    System.Action m_UpdateHints;
            	
    // Initialize function called when popup is made
    void Start () 
    {
        UpdateNumCredits ();
        // The button names must exist in the loaded scene, because GameObject.Find searches every
        // active object. The labels must match the prices passed in BuyHints_1, BuyHints_5 and
        // BuyHints_10.
        GameObject.Find("BuyButton_00").GetComponent<Popup_ButtonScript>().Setup(BuyHints_1, "1 Hint: 5 Credits");
        GameObject.Find("BuyButton_01").GetComponent<Popup_ButtonScript>().Setup(BuyHints_5, "5 Hints: 24 Credits");
        GameObject.Find("BuyButton_02").GetComponent<Popup_ButtonScript>().Setup(BuyHints_10, "10 Hints: 45 Credits");
        GameObject.Find("BuyButton_03").GetComponent<Popup_ButtonScript>().Setup(ReturnClicked, "RETURN TO GAME");
    }
	
    // Update is called once per frame
	void Update () 
	{
	}

    // Initialize the buy hints popup
	public void Init(System.Action HintsDismissedCB, System.Action UpdateHints)
    {
        // Init has to run before any button is pressed, because both delegates are called without
        // a null check.
        m_HintsDismissedCB = HintsDismissedCB;
        m_UpdateHints = UpdateHints;

    }


    // Callback for when the return button is clicked
    public void ReturnClicked()
    {
        // Destroy only takes effect at the end of the frame, so the callback below still runs
        // safely.
        Destroy ( gameObject );
        m_HintsDismissedCB ();
    }

    public void BuyHints_1()
    {
        BuyHints (1, 5);
    }

    public void BuyHints_5()
    {
        // Bundles are cheaper per hint: 1 hint costs 5 credits, 5 hints cost 24 (4.8 each), and 10
        // hints cost 45 (4.5 each).
        BuyHints (5, 24);
    }

    public void BuyHints_10()
    {
        BuyHints (10, 45);
    }

    public void BuyHints(int numHints, int numCredits){
        // Check for credits
        if (saveDataManager.Instance.PlayerData.UseCredits(numCredits)) {
            // Add hints
            saveDataManager.Instance.PlayerData.AddHints (numHints);
            // The credit label is refreshed only after UseCredits succeeds, because a failed call
            // leaves the balance unchanged.
            UpdateNumCredits ();

            // Send event to update hints in game
            m_UpdateHints ();

            // Show Notification            
            string notificationstr;
            // Uses the singular word for one hint, e.g. "1 hint!" compared with "5 hints!".
            if (numHints == 1)
                notificationstr = "You just bought " + numHints + " hint!";
            else
                notificationstr = "You just bought " + numHints + " hints!";

            popupManager.Instance.PopupNotification(notificationstr);

            // analytics
            AnalyticsManager.Instance.HintPurchase(numHints, "ingame");
            FrameworkOverlay.MetricsService metrics = CoreFramework.GlobalDirector.Service<FrameworkOverlay.MetricsService>();

        } else {
            popupManager.Instance.PopupNotification("You do not have enough credits to buy these hints.");
        }
    }

    public void UpdateNumCredits()
    {
        GameObject.Find("CreditsText").GetComponent<Text>().text = "Credits: " + saveDataManager.Instance.PlayerData.GetCredits();
    }

}
