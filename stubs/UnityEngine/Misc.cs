// Stand-in for the Unity engine (UnityEngine): the web request (no network here), screen capture and
// immediate-mode GUI layout (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A web request that ends at once with an error: the stand-in engine has no network.</summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public WWW(string url) { this.url = url; }

        public string error => "Cannot connect to destination host: the stand-in engine has no network";
        public string text => "";
        public byte[] bytes => new byte[0];
        public bool isDone => true;
        public override bool keepWaiting => false;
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
