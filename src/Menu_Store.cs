/*
 * Store menu that shows the player's credit and hint counts and opens the starter pack popup. It
 * sends credit purchases to the shop scene only when online. After a starter pack is bought,
 * earlier or through the popup, the fourth menu button is hidden.
 */
using CoreFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu_Store : MenuBaseScript 
{
    [SerializeField]
    private Text m_creditsText = null;
    [SerializeField]
    private Text m_hintsText = null;
    [SerializeField]
    private GameObject m_starterpackPopup = null;

    //---------------------
    protected override void Start()
    {
        // Mandatory from base class
        base.Start();


        int numCredits = saveDataManager.Instance.PlayerData.GetCredits();
        int numHints = saveDataManager.Instance.PlayerData.GetHints();
        
        string creditsName = "credits";
        string hintsName = "hints";
        
        // Only exactly 1 gets the singular word; 0 credits reads "You have 0 credits".
        if (numCredits == 1)
        {
            creditsName = "credit";
        }
        
        if (numHints == 1)
        {
            hintsName = "hint";
        }

        m_creditsText.text = string.Format("You have {0} {1}", numCredits, creditsName);
        m_hintsText.text = string.Format("You have {0} {1}", numHints, hintsName);

        m_starterpackPopup.SafeSetActive(false);
        // After a pack purchase, the starter pack button is hidden and counts and their wording
        // reread.
        m_starterpackPopup.GetComponent<starterPackPopup>().OnPurchasePackSuccess += () =>
        {
            m_Buttons[3].gameObject.SafeSetActive(false);

            numCredits = saveDataManager.Instance.PlayerData.GetCredits();
            numHints = saveDataManager.Instance.PlayerData.GetHints();
            creditsName = numCredits == 1 ? "credit" : "credits";
            hintsName = numHints == 1 ? "hint" : "hints";

            m_creditsText.text = string.Format("You have {0} {1}", numCredits, creditsName);
            m_hintsText.text = string.Format("You have {0} {1}", numHints, hintsName);
        }; 
        
        // m_Buttons comes from the base class and must hold at least four entries.
        if (saveDataManager.Instance.PlayerData.HasPurchased() == true)
        {
            m_Buttons[3].gameObject.SafeSetActive(false);
        }
    }

    //---------------------
    public void StarterPackClicked()
    {
        m_starterpackPopup.SafeSetActive(true);
    }
    
    //---------------------
    public void BuyCreditsClicked()
    {
        // Offline players are asked to restart from the startup scene to connect; declining
        // reloads this store.
        if (GlobalDirector.Service<FrameworkOverlay.LoginService>().IsConnected() == false)
        {
            popupManager.Instance.PopupQuestion("You are currently in offline mode. Do you wish to reload and connect online to purchase credits?", offlineYes, offlineNo, "YES", "NO");
        }
        else
        {
            SceneManager.LoadScene("Menu_CreditsShop");
        }
    }

    private void offlineYes()
    {
        SceneManager.LoadScene("Startup");
    }

    private void offlineNo()
    {
        SceneManager.LoadScene("Menu_Store");
    }
}
