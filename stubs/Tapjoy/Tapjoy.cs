// Stands in for the Tapjoy plugin (TapjoyUnity): connecting succeeds, placements never have
// content, the currency balance is 0. Answers come on a later frame.
using PlayFab.Internal;
using UnityEngine;

namespace TapjoyUnity
{
    public delegate void TapjoyAction();
    public delegate void TapjoyAction<T1>(T1 arg1);
    public delegate void TapjoyAction<T1, T2>(T1 arg1, T2 arg2);

    public sealed class Tapjoy
    {
        public static event TapjoyAction OnConnectSuccess;
        public static event TapjoyAction OnConnectFailure;
        public static event TapjoyAction<string, int> OnGetCurrencyBalanceResponse;
        public static event TapjoyAction<string> OnGetCurrencyBalanceResponseFailure;
        public static event TapjoyAction<string, int> OnSpendCurrencyResponse;
        public static event TapjoyAction<string> OnSpendCurrencyResponseFailure;

        public static bool IsConnected { get; private set; }

        public static void SetUserConsent(string value) { Debug.Log("Tapjoy: user consent " + value); }

        public static void Connect()
        {
            Later.Run(() =>
            {
                IsConnected = true;
                OnConnectSuccess?.Invoke();
            });
        }

        public static void GetCurrencyBalance() { Later.Run(() => OnGetCurrencyBalanceResponse?.Invoke("Credits", 0)); }
        /// <summary>
        /// Fails for every amount, zero included, and no balance is consulted; the plugin spends
        /// from the user's balance and answers through OnSpendCurrencyResponse.
        /// </summary>
        public static void SpendCurrency(int amount) { Later.Run(() => OnSpendCurrencyResponseFailure?.Invoke("Balance too low to spend " + amount)); }
    }

    public class TJPlacement
    {
        readonly string m_name;

        TJPlacement(string name) { m_name = name; }

        public static event TapjoyAction<TJPlacement> OnRequestSuccess;
        public static event TapjoyAction<TJPlacement, string> OnRequestFailure;
        public static event TapjoyAction<TJPlacement> OnContentReady;
        public static event TapjoyAction<TJPlacement> OnContentDismiss;
        public static event TapjoyAction<TJPlacement> OnVideoStart;
        public static event TapjoyAction<TJPlacement, string> OnVideoError;
        public static event TapjoyAction<TJPlacement> OnVideoComplete;

        public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

        /// <summary>The request succeeds with no content.</summary>
        public void RequestContent() { Later.Run(() => OnRequestSuccess?.Invoke(this)); }
        public void ShowContent() { Debug.Log("Tapjoy: no content to show for " + m_name); }
        public bool IsContentAvailable() { return false; }
        public bool IsContentReady() { return false; }
        public string GetName() { return m_name; }
    }
}
