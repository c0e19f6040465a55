// Stand-in for Firebase Analytics (Firebase.Analytics): LogEvent keeps each event in loggedEvents,
// which tests read, and writes it to the log. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> loggedEvents = new List<string>();

        public static void LogEvent(string name)
        {
            loggedEvents.Add(name);
            Debug.Log("Analytics event: " + name);
        }
    }
}
