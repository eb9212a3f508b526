// Stands in for Unity Analytics (UnityEngine.Analytics): each call is logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Returns nothing, where Unity Analytics answers with an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("Analytics: user " + userId);
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
        }
    }
}
