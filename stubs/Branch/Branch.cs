// Stands in for the Branch attribution SDK (global namespace): the session starts with no deep
// link; identity, actions and events are logged.
using System.Collections.Generic;
using PlayFab.Internal;
using UnityEngine;

public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);

public enum BranchEventType { COMPLETE_TUTORIAL, PURCHASE }

public class BranchEvent
{
    internal readonly BranchEventType m_type;

    public BranchEvent(BranchEventType type) { m_type = type; }
}

public class BranchContentMetadata
{
    public Dictionary<string, string> GetCustomMetadata() { return new Dictionary<string, string>(); }
}

public class BranchUniversalObject
{
    public BranchContentMetadata metadata;
}

public class BranchLinkProperties
{
    public string channel;
}

public static class Branch
{
    /// <summary>
    /// The callback always gets no object, no link properties and no error on a later frame,
    /// whereas the real SDK reports the deep link that opened the app.
    /// </summary>
    public static void initSession(BranchCallbackWithBranchUniversalObject callback) { Later.Run(() => callback(null, null, null)); }
    public static void setIdentity(string userId) { Debug.Log("Branch: identity " + userId); }
    public static void userCompletedAction(string action) { Debug.Log("Branch: action " + action); }
    public static void userCompletedAction(string action, Dictionary<string, object> state) { Debug.Log("Branch: action " + action + " (" + state.Count + " values)"); }
    public static void sendEvent(BranchEvent branchEvent) { Debug.Log("Branch: event " + branchEvent.m_type); }
}
