// Stand-in for the Unity engine (UnityEngine): the web request (a real HTTP request), screen capture and
// immediate-mode GUI layout (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A real HTTP GET (through the system's or HttpClient.DefaultProxy's proxy); it is done when the answer or an error arrives.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly System.Threading.Tasks.Task<byte[]> request;
        public WWW(string url)
        {
            var client = new System.Net.Http.HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
            request = client.GetByteArrayAsync(url);
        }

        public bool isDone => request.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => !isDone ? null : request.IsFaulted ? request.Exception.GetBaseException().Message : null;
        public byte[] bytes => isDone && error == null ? request.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }

    public static class ScreenCapture
    {
        /// <summary>The screenshots the game asked for, by file name (nothing is drawn, so no file is written).</summary>
        public static readonly List<string> captures = new List<string>();
        public static void CaptureScreenshot(string filename) => captures.Add(filename);
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
