// Stand-in for Firebase Analytics (Firebase.Analytics): LogEvent keeps each event in loggedEvents,
// which tests read, and writes it to the log. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<(string name, string parameterName, string parameterValue)> loggedEvents = new List<(string, string, string)>();

        public static void LogEvent(string name) => LogEvent(name, null, null);

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            loggedEvents.Add((name, parameterName, parameterValue));
            Debug.Log("Analytics event: " + name + (parameterName == null ? "" : " (" + parameterName + " = " + parameterValue + ")"));
        }
    }
}
