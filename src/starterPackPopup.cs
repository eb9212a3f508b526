/*
 * Shows a starter-pack offer priced from the store catalog and grants its contents after a
 * successful purchase. ShowStarterpack fills in the text and activates the popup, and
 * BuyStarterpack puts up a wait popup. BuyCredits and PurchaseFailed each receive the store
 * Product and first remove that wait popup. On success the player gets credits and hints, is
 * marked as a purchaser and has ads disabled, and the sale is logged to attribution and analytics.
 * OnPurchasePackSuccess lets other code react once the pack is granted.
 */
using System;
using System.Collections.Generic;
using FrameworkOverlay;
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using CoreFramework;
using TMPro;

public class starterPackPopup : MonoBehaviour
{
    public event Action OnPurchasePackSuccess;

    [SerializeField]
    private TextMeshProUGUI m_packText;

    [SerializeField]
    private GameObject m_starterPackPopup;

    public void ShowStarterpack()
    {
        Debug.Log("ShowStarterPack");
        string textTemplate =
            "\n\n400 CREDITS + 99 HINTS\n\nAMAZING VALUE - GET IT BEFORE IT'S GONE!\n\nALL FOR JUST {0}";

        IAPButton.IAPButtonStoreManager theStoreManager = IAPButton.IAPButtonStoreManager.Instance;

        // {0} becomes the store's localized price string for the starter-pack product, so the
        // price appears in the player's own currency format.
        string text = string.Format(textTemplate, theStoreManager.GetProduct("com.dorsalia.trivialist.starterpack").metadata.localizedPriceString);
        m_packText.text = text;
        m_starterPackPopup.SafeSetActive(true);
    }

    public void HideStarterpack()
    {
        gameObject.SafeSetActive(false);
    }

    public void BuyStarterpack()
    {
        Debug.Log("Purchase Clicked");
        popupManager.Instance.PopupWait(string.Empty);

    }

    public void PurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // On this path no credits or hints are granted; only the wait popup is removed.
        popupManager.Instance.DestroyWaitPopup();
        Debug.Log("Purchase failed - " + product.definition.id + " - reason: " + reason.ToString());
    }

    public void BuyCredits(Product product, int currency)
    {
        popupManager.Instance.DestroyWaitPopup();
        Debug.Log("Purchase success - " + product.definition.id);

        bool bFirstPurchase = false;

        //Here you can check the Product that was purchased and apply the actual game logic
        saveDataManager.Instance.PlayerData.AddCredits(currency);
        // The hint count is fixed at 99, while the credit amount comes from the currency argument.
        saveDataManager.Instance.PlayerData.AddHints(99);
        // OK_CB is passed as the notification's callback and starts the purchase ceremony.
        popupManager.Instance.PopupNotification("You just bought the starter pack!", OK_CB);


        // The flag returned here is kept and later decides whether the ad-free analytics event is
        // sent.
        bFirstPurchase = saveDataManager.Instance.PlayerData.SetHasPurchased();
        GlobalDirector.Service<AdService>().DisableAds();

        // Log Custom event and set custom param
        GlobalDirector.Service<AttributionService>().LogCustomEvent("IAP Purchased", new Dictionary<string, object> { { "ProductID", product.definition.id } });

        HideStarterpack();

        OnPurchasePackSuccess.SafeInvoke();

        // The ad-free event is sent only on the first purchase; the IAP purchase event below is
        // logged on every purchase.
        if (bFirstPurchase)
        {
            AnalyticsManager.Instance.WentAdFree(product.definition.id, helper.GetCurrentTimestamp(), DateTime.UtcNow.ToString());
        }
        AnalyticsManager.Instance.PurchaseIAP(product.definition.id, product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.receipt, null);
        MetricsService metricsService = GlobalDirector.Service<MetricsService>();



    }

    public void OK_CB()
    {
        popupManager.Instance.PurchaseCeremony();
    }
}
