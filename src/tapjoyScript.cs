/*
 * Wraps the Tapjoy SDK in a lazily created singleton that persists across scene loads. Connect
 * passes the player's ad consent, registers the SDK handlers and connects, and on success the
 * video and offerwall placements are created and requested. When placement content is dismissed,
 * the currency balance is read. A positive balance is spent in full and, once the spend is
 * confirmed, the same amount is added as game credits. A zero balance starts a short coroutine
 * that re-reads it every five seconds, and bSpendingTapPoints keeps a second spend from starting
 * while one is in progress.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;
using FrameworkOverlay;
using TapjoyUnity;
using CoreFramework;
using CoreFramework.GameFlow;

public class tapjoyScript : MonoBehaviour
{
    static tapjoyScript instance;

    public static tapjoyScript Instance
    {
        get
        {
            // When no instance exists, a new GameObject with this component is made, and its Awake
            // keeps it alive across scene loads.
            if (instance == null)
            {
                GameObject singleton = new GameObject();
                instance = singleton.AddComponent<tapjoyScript>();

            }


            return instance;
        }
    }

    public void Awake()
    {
        DontDestroyOnLoad(this);      
    }

    private TJPlacement tjVid;
    private TJPlacement tjWall;

    private string offerwallName    = "Offerwall";
    private string videoName        = "Video";

    private bool initialised = false;

    //exclusive reading and writing of tap point balances
    private bool bSpendingTapPoints         = false;
    private int iTapPointsToAward           = 0;
    
    private bool bCheckCurrency              = false;
    private int iNumCurrencyChecks           = 0;

    private System.Timers.Timer currencyCheckTimer = null;

    public void Connect()
    {
        // The initialised flag makes sure the handlers below are added only once; adding them
        // again would make each SDK event call its handler twice.
        if (initialised == true)
        {
            // After a failed connect only the connect is asked again; the handlers are already added.
            if (!Tapjoy.IsConnected)
            {
                Tapjoy.Connect();
            }
            return;
        }

        initialised = true;
        bSpendingTapPoints = false;
        bCheckCurrency = false;
        iNumCurrencyChecks = 0;
        currencyCheckTimer = null;

        string userConsent = "0";
        // The consent follows LegalService's personalised-ads setting and is set before Connect is
        // called.
        if (GlobalDirector.Service<LegalService>().PersonalisedAdsEnabled)
        {
            userConsent = "1";
        }
        Tapjoy.SetUserConsent(userConsent);

        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;

        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnVideoStart += HandleVideoStart;
        TJPlacement.OnVideoError += HandleVideoError;
        TJPlacement.OnVideoComplete += HandleVideoComplete;

        // Connect is called last, after every handler is attached, so the connect result reaches
        // HandleConnectSuccess or HandleConnectFailure.
        Tapjoy.Connect();
    }

    public void initalisePlacements()
    {
        // Both placements are created every time, but content is requested only while connected;
        // this runs from HandleConnectSuccess.
        tjVid = TJPlacement.CreatePlacement(videoName);

        if (Tapjoy.IsConnected)
        {
            tjVid.RequestContent();
        }


        tjWall = TJPlacement.CreatePlacement(offerwallName);

        if (Tapjoy.IsConnected)
        {
            tjWall.RequestContent();
        }
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            Debug.Log("C#: Content available for " + placement.GetName());
        }
        else
        {
            Debug.Log("C#: No content available for " + placement.GetName());
        }
    }


    public void HandlePlacementContentReady(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentReady");

        if (placement.IsContentAvailable())
        {
        }
        else
        {
            Debug.Log("C#: no content");
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
    }

    public bool HasOfferwall()
    {
        // False until placements exist after a successful connect, and also while the offerwall
        // content is not ready.
        if (tjWall == null)
        {
            return false;
        }

        if (tjWall.IsContentReady())
        {
            return true;
        }

        return false;
    }

    public void ShowOfferwall()
    {
        tjWall.ShowContent();
    }

    public bool HasVideo()
    {
        if (tjVid == null)
        {
            return false;
        }

        if (tjVid.IsContentReady())
        {
            return true;
        }

        return false;

    }

    public void ShowVideo()
    {
        tjVid.ShowContent();
    }


    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
        initalisePlacements();
    }

    public void HandleConnectFailure()
    { 
        Debug.Log("C#: Handle Connect Failure");
    }

    public void CheckBalance()
    {
        Tapjoy.GetCurrencyBalance();
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);

        // Example: a balance of 50 with no spend in progress records 50 to award, stops any
        // polling and spends all 50; HandleSpendCurrencyResponse then adds 50 credits.
        if ((!bSpendingTapPoints) && (balance > 0))
        {
            bSpendingTapPoints = true;
            iTapPointsToAward = balance;

            //stop periodic checks as we read some data
            if (bCheckCurrency == true)
            {
                bCheckCurrency = false;
                StopCoroutine("CheckCurrency");
            }

            Tapjoy.SpendCurrency(iTapPointsToAward);
        }
        else if (!bSpendingTapPoints && balance == 0 && !bCheckCurrency)
        {
            bCheckCurrency = true;
            // A zero reading with no poll running arms four countdown ticks; zero readings during
            // a poll do not restart it, because bCheckCurrency is still true.
            iNumCurrencyChecks = 4;
            StartCoroutine("CheckCurrency");
        }
    }

    /// <summary>
    /// Every 5 seconds the counter drops by one: starting from 4, it re-reads the balance at 3, 2
    /// and 1, then stops at 0, about 20 seconds in all. A positive reading in between stops it
    /// early from HandleGetCurrencyBalanceResponse.
    /// </summary>
    IEnumerator CheckCurrency()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);

            iNumCurrencyChecks--;

            if (iNumCurrencyChecks <= 0)
            {
                //we gave up, quit checking the getCurrency function
                StopCoroutine("CheckCurrency");
                bCheckCurrency = false;
            }
            else
            {
                Tapjoy.GetCurrencyBalance();
            }
        }
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }


    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);

        // Credits use the amount recorded when the spend started, not the balance argument of this
        // callback.
        saveDataManager.Instance.PlayerData.AddCredits(iTapPointsToAward);

        // Clearing the flag lets the next positive balance reading start another spend.
        bSpendingTapPoints = false;
        iTapPointsToAward = 0;

    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);

        // No credits are added on failure, and the flag is cleared so a later balance check can
        // try the spend again.
        bSpendingTapPoints = false;
        iTapPointsToAward = 0;
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss");
        // Dismissing any placement, video or offerwall, re-requests the offerwall and checks the
        // balance, which is how offerwall earnings become credits.
        tjWall.RequestContent();

        CheckBalance();
    }

    public void HandleVideoStart(TJPlacement placement)
    {
        Debug.Log("C#: HandleVideoStarted");
    }

    public void HandleVideoError(TJPlacement placement, string errorMessage)
    {
        Debug.Log("C#: HandleVideoError, status: " + errorMessage);
    }

    public void HandleVideoComplete(TJPlacement placement)
    {
        Debug.Log("C#: HandleVideoComplete for placement " + placement.GetName());
        // The video placement is requested again after each completed video.
        tjVid.RequestContent();
    }
}
