/*
 * Runs the credit shop. Start labels each button with its name plus the store's localized price
 * and hides the first button. PurchaseButtonClicked opens a wait popup that BuyCredits or
 * PurchaseFailed later closes; a successful purchase adds credits, marks the player as a buyer,
 * disables ads and logs attribution and analytics events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;
using System;

using FrameworkOverlay;
using CoreFramework;
using GameAnalyticsSDK;

public class Menu_CreditShopScript : MenuBaseScript 
{
	protected override void Start()
	{
		base.Start ();

		// Buttons, buttonSettings and the purchase ID list share one index, so the latter two need
		// at least as many entries as there are buttons.
		for (int i = 0; i < m_Buttons.Length; i++)
		{
			string buttonText = buttonSettings [i].name + UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.Instance.GetProduct (GameVariables.Instance().inAppPurchaseIDs [i].name).metadata.localizedPriceString;
			m_Buttons [i].SetText (buttonText);
		}
		m_Buttons [0].gameObject.SafeSetActive (false);

		SetToolText ();
		
	}	

	public void ProcessReciept(Product product)
	{  
		Debug.Log ("Purchase OK: " + product.definition.id);
		Debug.Log ("Receipt: " + product.receipt);
	}

	public void BuyCredits(Product product, int currency)
	{
		Debug.Log("Purchase success - " + product.definition.id);

		popupManager.Instance.DestroyWaitPopup();

		bool isFirst = false;
		// Credits, ads and attribution change only for a positive amount; with zero the wait popup
		// still closes and the purchase is still logged to analytics.
		if (currency > 0)
		{
			saveDataManager.Instance.PlayerData.AddCredits(currency);
			popupManager.Instance.PopupNotification("You just bought " + currency + " Credits!", OK_CB);

			//Disable Ads
			isFirst = saveDataManager.Instance.PlayerData.SetHasPurchased();
			GlobalDirector.Service<AdService>().DisableAds();
            GlobalDirector.Service<AttributionService>().LogCustomEvent("IAP Purchased", new Dictionary<string, object>(){{"ProductID",product.definition.id}});
		}

		SetToolText ();

		if(isFirst)
		{
			AnalyticsManager.Instance.WentAdFree (product.definition.id, helper.GetCurrentTimestamp(), DateTime.UtcNow.ToString());
		}
		AnalyticsManager.Instance.PurchaseIAP (product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.receipt, null);
        MetricsService metricsService = GlobalDirector.Service<MetricsService>();
    }

	public void OK_CB()
	{
		popupManager.Instance.PurchaseCeremony();
	}

	public void PurchaseButtonClicked()
	{
		Debug.Log("Purchase Clicked");

		popupManager.Instance.PopupWait(string.Empty);
	}

	public void PurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase failed - " + product.definition.id + " - reason: " + reason);

		popupManager.Instance.DestroyWaitPopup();
	}

	private void SetToolText()
	{
		string tt = "You currently have " + saveDataManager.Instance.PlayerData.GetCredits() + " Credits.";
		m_MenuGUI.SetToolTip (tt);
	}
}
