// Stands in for Firebase Analytics (Firebase.Analytics): each event is logged.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { Debug.Log("FirebaseAnalytics: " + name); }
    }
}
