// Stands in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready; Show answers Failed on
// a later frame.
using System;
using PlayFab.Internal;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return false; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: nothing to show for " + placementId);
            Later.Run(() => showOptions?.resultCallback?.Invoke(ShowResult.Failed));
        }
    }
}
