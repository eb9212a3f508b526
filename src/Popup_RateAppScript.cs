/*
 * Runs a star rating prompt. The first star tap lights stars up to that one, shows its caption and
 * reveals either a Next button or review buttons. The review path opens the store page for this
 * bundle and turns off further prompts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_RateAppScript : MonoBehaviour {

    string PLAY_APP_ID = string.Empty;
    string PLAY_STORE_BASE_URI = "market://details?id=";
    string PLAY_REVIEW = "&reviewId=0";
    string APPLE_APP_ID = string.Empty;
    string APP_STORE_BASE_URI = string.Empty;
    string AMAZON_STORE_BASE_URI = string.Empty;

    public rateStarScript[] m_Stars;
    public string[] ratingText;

    private bool hasSelected;

	// Use this for initialization
	void Start () {
        // The identifiers are read here, so the store URIs are only complete after Start has run.
        APPLE_APP_ID = GameVariables.Instance().iTunesAppId;
        PLAY_APP_ID = GameVariables.Instance().bundleId;
        APP_STORE_BASE_URI =    "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?";
        APP_STORE_BASE_URI +=    "id="+ APPLE_APP_ID +"&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8";
        AMAZON_STORE_BASE_URI = "http://www.amazon.com/gp/mas/dl/android?p=" + PLAY_APP_ID;

        AMAZON_STORE_BASE_URI = "http://www.amazon.com/gp/mas/dl/android?p=" + PLAY_APP_ID;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void StarClicked(int star)
    {
        // Only the first tap counts; later taps leave the chosen rating in place.
        if (hasSelected)
            return;

        hasSelected = true;

        // Lights indices 0 through star, so star 2 lights three stars; star must be a valid index
        // into both m_Stars and ratingText.
        for (int i = 0; i < (star+1); i++)
        {
            m_Stars[i].Activate();
        }

        transform.Find("AnswerText").GetComponent<Text>().text = ratingText[star];

        // Indices 0 to 2 only offer Next; 3 and above offer a review.
        if (star < 3)
        {
            transform.Find("NextButton").gameObject.SetActive(true);

        }
        else
        {
            transform.Find("ReviewButton").gameObject.SetActive(true);
            transform.Find("LaterButton").gameObject.SetActive(true);
        }

    }

    public void NextClicked()
    {
        Destroy(this.gameObject);

        saveDataManager.Instance.PlayerData.SetNextRateState();
    }

    public void ReviewClicked()
    {        
        string appStoreURI = "";
        // Kindle devices get the Amazon link and all others the Play Store link; both get the
        // review suffix.
        if (globals.isKindle())
        {
            appStoreURI = AMAZON_STORE_BASE_URI + PLAY_REVIEW;
        }
        else
        {
            appStoreURI = PLAY_STORE_BASE_URI + PLAY_APP_ID + PLAY_REVIEW;
        }
        // Open the store rating link
        Application.OpenURL(appStoreURI);
        // Never prompt the user again.
        saveDataManager.Instance.PlayerData.DisableRateApp();
    }

}
