/*
 * Forwards a named event, with no parameters, to Firebase Analytics.
 */
using Firebase.Analytics;

public static class AnFunction
{
    public static void PushEvent(string value)
    {
        FirebaseAnalytics.LogEvent(value);
    }
}
