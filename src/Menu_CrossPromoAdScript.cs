/*
 * Shows a cross-promotion screen whose exit button appears after three seconds; closing it or
 * tapping the ad both load the map screen, and tapping first opens a store page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CoreFramework;
using FrameworkOverlay;
using GameAnalyticsSDK;

public class Menu_CrossPromoAdScript : MonoBehaviour 
{
	public GameObject exitButton;

	private float buttonTimer = 3.0f;

	private string APPLE_APP_ID = "YOUR_APPLE_APP_ID";
	private string PLAY_APP_ID = "YOUR_PLAY_APP_ID";//Final Key
	private string PLAY_STORE_BASE_URI = "market://details?id=";//Final Key

	private string PLAY_REVIEW = "";//Final Key

	private string APP_STORE_BASE_URI = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_STORE_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8";

	private string AMAZON_STORE_BASE_URI = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_PLAY_APP_ID";
	
	void Start () 
	{
		exitButton.SetActive (false);
	}

	void Update () 
	{
		// Counts down only while positive, so the button is activated once, on the frame the timer
		// reaches zero.
		if(buttonTimer > 0)
		{
			buttonTimer -= Time.deltaTime;
			if(buttonTimer <= 0)
			{
				exitButton.SetActive(true);
			}
		}
	}

	public void CloseCrossPromoAd()
	{
		SceneManager.LoadScene ("Menu_MapScreen");
	}

	public void ClickCrossPromoAd()
	{
		string url = string.Empty;

		// Kindle devices get the Amazon string joined with PLAY_REVIEW; others get the Play Store
		// prefix joined with the app ID.
		if(globals.isKindle())
		{
			url = AMAZON_STORE_BASE_URI + PLAY_REVIEW;
		}
		else
		{
			url = PLAY_STORE_BASE_URI + PLAY_APP_ID;
		}

		Application.OpenURL(url);

        SceneManager.LoadScene ("Menu_MapScreen");
	}
}
