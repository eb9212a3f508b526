/*
 * Popup dialog whose Yes, No and OK handlers invoke the callback stored by one of the Set methods,
 * then destroy the popup object. SetCallbacks and SetTileCallbacks fill two separate yes/no pairs,
 * and when a button is clicked the pair from SetCallbacks is used in preference.
 * SetPurchaseCallbacks routes Yes through YesPurchaseCallback, which spends credits, reports the
 * result and offers the store when the balance is too low.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class popupQuestionScript : MonoBehaviour {

    public delegate void OnAnswerYes();
    public delegate void OnAnswerNo();
    public delegate void OnOKClick();

    public Text yesText;
    public Text noText;

    /// <summary>
    /// Used only when the matching callback set by SetCallbacks or SetPurchaseCallbacks is null.
    /// </summary>
    private System.Action m_yesTileCallback;
    private System.Action m_noTileCallback;
    private System.Action m_okCallback;

    private System.Action m_yesCallback;
    private System.Action m_noCallback;

    /// <summary>
    /// Kept so that YesPurchaseCallback can charge the cost and report the result after the popup
    /// was set up.
    /// </summary>
    private System.Action<bool, int> m_purchaseCallback;
    private int m_purchaseCost;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void onYesClick()
    {
        if (m_yesCallback != null)
        {
            m_yesCallback.Invoke();
        }
        else
        {
            // The tile callback is invoked without a null check, so a yes action must have been
            // set by one of the Set methods before this button is used.
            m_yesTileCallback.Invoke();
        }
        // The popup is destroyed after the callback returns, whatever the callback does.
        Destroy(gameObject);
    }

    public void onNoClick()
    {
        if (m_noCallback != null)
        {
            m_noCallback.Invoke();
        }
        else if (m_noTileCallback != null)
        {
            m_noTileCallback.Invoke();
        }
        Destroy(gameObject);
    }

    public void onOKClick()
    {
        if (m_okCallback != null)
        {
            m_okCallback.Invoke();
        }
        Destroy(gameObject);
    }

    public void SetTileCallbacks(System.Action yesCB, System.Action noCB, string text, string yes = "YES", string no = "NO")
    {
        m_yesTileCallback = yesCB;
        m_noTileCallback = noCB;
        yesText.text = yes;
        noText.text = no;
        // Expects a child named "QuestionText" with a Text component.
        transform.Find("QuestionText").GetComponent<Text>().text = text;
    }

    public void SetCallbacks(System.Action yesCB, System.Action noCB, string text)
    {
        m_yesCallback = yesCB;
        m_noCallback = noCB;
        transform.Find("QuestionText").GetComponent<Text>().text = text;
    }

    /// <summary>
    /// SetCallbacks does not touch the labels, so this is the way to relabel buttons for that pair.
    /// </summary>
    public void SetButtonText(string yes = "YES", string no = "NO")
    {
        yesText.text = yes;
        noText.text = no;
    }

    public void SetOKCallbacks(System.Action okCB, string text)
    {
        m_okCallback = okCB;
        transform.Find("QuestionText").GetComponent<Text>().text = text;
    }

    public void SetPurchaseCallbacks(System.Action<bool, int> purchaseCB, System.Action noCB, string text, int cost)
    {
        m_yesCallback = YesPurchaseCallback;
        m_noCallback = noCB;
        // Uses the singular form only when the balance is exactly 1; for example, a balance of 3
        // appends "You have 3 Credits." after a blank line.
        string player = "You have " + saveDataManager.Instance.PlayerData.GetCredits() + " Credits.";
        if (saveDataManager.Instance.PlayerData.GetCredits() == 1)
        {
            player = "You have " + saveDataManager.Instance.PlayerData.GetCredits() + " Credit.";
        }
        transform.Find("QuestionText").GetComponent<Text>().text = text + "\n\n" + player;
        m_purchaseCost = cost;

        m_purchaseCallback = purchaseCB;
    }

    public void YesPurchaseCallback()
    {
        // The purchase callback always receives the outcome and the cost. On failure, a second
        // popup opens whose Yes loads the store scene and whose No has no action.
        bool success = saveDataManager.Instance.PlayerData.UseCredits(m_purchaseCost);
        m_purchaseCallback.Invoke(success, m_purchaseCost);

        if (!success)
        {
            popupManager.Instance.PopupQuestion("You don't have enough credits! Buy more?", GoToCreditsStore, null, "YES", "NO");
        }
    }

    public void GoToCreditsStore()
    {
        SceneManager.LoadScene("Menu_Store");
    }
}
