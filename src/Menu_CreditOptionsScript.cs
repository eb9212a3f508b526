/*
 * Shows the player's credit balance as a tooltip and offers an offerwall and a rewarded video for
 * earning credits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;
using System;

using FrameworkOverlay;
using CoreFramework;
using GameAnalyticsSDK;

public class Menu_CreditOptionsScript : MenuBaseScript 
{
	private int iCreditBalance;

	protected override void Start()
	{
		base.Start ();

		UpdateCreditsText ();
	}

	protected override void Update()
	{
		// The tooltip is rebuilt only when the saved balance differs from the cached one.
		if(iCreditBalance != saveDataManager.Instance.PlayerData.GetCredits())
		{
			UpdateCreditsText ();
		}

		// Button 1 is the video button; it is re-enabled or disabled every frame from current
		// video availability.
		m_Buttons[1].Enable(tapjoyScript.Instance.HasVideo()); //Update video availability
	}

	private void UpdateCreditsText()
	{
		iCreditBalance = saveDataManager.Instance.PlayerData.GetCredits ();

		SetToolTip ("Number of Credits: " + iCreditBalance.ToString());
	}

	public void EarnCredits()
	{
        tapjoyScript.Instance.ShowOfferwall();
    }

	public void WatchVideo()
	{
		if(tapjoyScript.Instance.HasVideo()) //Double check
		{
			tapjoyScript.Instance.ShowVideo();//Watch Video

            GlobalDirector.Service<MetricsService>().LogEvent("WatchAd");
		}
	}
}
