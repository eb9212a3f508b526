/*
 * Lets the player spend credits on hint packs. BuyHintPack takes a pack from the inspector array
 * by index and passes its hint count and cost to BuyHints, which adds hints only if spending the
 * credits succeeds, then refreshes the tooltip and shows a notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using FrameworkOverlay;
using CoreFramework;
using GameAnalyticsSDK;

/// <summary>
/// Inspector-editable pack: hints granted and credits charged.
/// </summary>
[Serializable]
public class HintPack
{
    public int numHints;
    public int creditCost;
}

public class Menu_HintsShopScript : MenuBaseScript 
{
	public HintPack[] hintPacks;

	protected override void Start()
	{
		base.Start ();

		SetToolText ();
	}	

	public void BuyHintPack(int index)
	{
		BuyHints (hintPacks[index].numHints, hintPacks[index].creditCost);
	}

	public void BuyHints(int numHints, int cost)
	{
		// UseCredits decides the purchase; on false nothing is added and only the
		// not-enough-credits notice shows.
		if(saveDataManager.Instance.PlayerData.UseCredits (cost))
		{
			saveDataManager.Instance.PlayerData.AddHints(numHints);

			SetToolText();

			string notificationText;
			// Exactly one hint reads "1 hint!"; any other count is plural.
			if (numHints == 1)
			{
				notificationText = "You just bought " + numHints + " hint!";
			}
			else
			{
				notificationText = "You just bought " + numHints + " hints!";
			}
			
			popupManager.Instance.PopupNotification(notificationText);

			AnalyticsManager.Instance.HintPurchase(numHints, "menu");
            MetricsService metricsService = GlobalDirector.Service<MetricsService>();
		}
		else
		{
			popupManager.Instance.PopupNotification("You do not have enough credits to buy these hints.");
		}
	}

	private void SetToolText()
	{
		string tt = "You currently have " + globals.GetHints () + " Hints and " + saveDataManager.Instance.PlayerData.GetCredits() + " Credits.";
		m_MenuGUI.SetToolTip (tt);
	}
}
