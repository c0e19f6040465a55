/*
 * Looks up a country value by querying several IP lookup web services at once and reports the
 * first usable answer. Each tracer pairs a URL with a regex-based extractor; getCountryID starts
 * one coroutine per tracer on a temporary persistent object, and readWebsiteData downloads the
 * page and passes the extracted text, or null, back. The first non-null result triggers
 * onCompleted, destroys the host object and stops the remaining requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class GetCountryID
{
    private static IPTracerAsset[] _tracers;
    public static IPTracerAsset[] tracers
    {
        get
        {
            // The tracer list is built once and cached for later calls.
            if (_tracers == null)
            {
                // Captures everything after the key up to the next comma, then the trim strips
                // quotes, colons and spaces: "countryCode":"VN", gives VN.
                Regex countryRegex = new Regex(@"""country""(.*?),");
                Regex countryCodeRegex = new Regex(@"""countryCode""(.*?),");
                Regex ip_tracerRegex = new Regex(@"Your Country Code: <b>(.*?)</b>");
                _tracers = new[] {
                new IPTracerAsset(){
                url="https://ipapi.co/json/",
                condition = (rawData) => {
                    // When the pattern does not match, the group is empty, which readWebsiteData
                    // reports as null.
                    var answer =countryRegex.Match(rawData);
                    return answer.Groups[1].ToString().Trim(new[]{ ' ',':','"',','});}},
                new IPTracerAsset(){
                url="http://ip-api.com/json/",
                condition = (rawData) => {
                    var answer =countryCodeRegex.Match(rawData);
                    return answer.Groups[1].ToString().Trim(new[]{ ' ',':','"',','});}},
                new IPTracerAsset(){
                url="https://extreme-ip-lookup.com/json/",
                condition = (rawData) => {
                    var answer =countryCodeRegex.Match(rawData);
                    return answer.Groups[1].ToString().Trim(new[]{ ' ',':','"',','});}},
                new IPTracerAsset(){
                url="http://www.ip-tracker.org/track-ip-api.php",
                condition = (rawData) => {
                    var answer =ip_tracerRegex.Match(rawData);
                    return answer.Groups[1].ToString().Trim(new[]{ ' ',':','"',','});}},
            };
            }
            return _tracers;
        }
    }
    public class IPTracerAsset
    {
        public string url;
        public Func<string, string> condition;
    }

    public static void getCountryID(Action<string> onCompleted)
    {
        // A static class cannot run coroutines, so a throwaway MonoBehaviour hosts them;
        // DontDestroyOnLoad keeps a scene change from cancelling the requests.
        BlankBehaviour mono = new GameObject("Get Country ID").AddComponent<BlankBehaviour>();
        MonoBehaviour.DontDestroyOnLoad(mono.gameObject);

        // Placeholder only: callbacks run after a download finishes, by which time the variable
        // they capture has been reassigned to the real stopper below.
        Action stopAllCoroutine = () => { };

        IEnumerator[] coroutines = new IEnumerator[tracers.Length];
        bool completed = false;
        for (int i = 0; i < tracers.Length; i++)
        {
            var c = readWebsiteData(tracers[i].url, tracers[i].condition, (string ID) =>
            {
                // Null answers are ignored, so if every service fails, onCompleted is never called
                // and the host object stays alive.
                if (ID != null)
                {
                    // Guards against a second service answering in the same frame before its
                    // coroutine is stopped.
                    if (!completed)
                    {
                        onCompleted(ID);
                        MonoBehaviour.Destroy(mono.gameObject);
                        completed = true;
                    }
                    stopAllCoroutine();
                }
            });
            mono.StartCoroutine(c);
            coroutines[i] = c;
        }

        stopAllCoroutine = delegate
        {
            foreach (var coroutine in coroutines)
            {
                mono.StopCoroutine(coroutine);
            }
        };

    }
    /// <summary>
    /// Downloads the page with WWW; an empty body, including a failed request, is reported as null.
    /// </summary>
    public static IEnumerator readWebsiteData(string url, Func<string, string> condition, Action<string> onComplete)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.bytes.Length == 0)
            {
                onComplete(null);
                yield break;
            }
            var answer = condition(www.text);
            // A whitespace-only extraction counts as no answer.
            if (answer.Trim().Length == 0)
            {
                onComplete(null);
            }
            else
            {
                onComplete(answer);
            }
        }
    }
}
