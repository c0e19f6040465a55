// Stand-in for NativeShare: Share records the address and type of what would go to the platform's
// share sheet (in shares, read by tests) and logs it; no app is opened.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public static readonly List<NativeShare> shares = new List<NativeShare>();

    public string url, mimeType;

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        shares.Add(new NativeShare { url = url, mimeType = mimeType });
        Debug.Log("Share (" + mimeType + "): " + body + (string.IsNullOrEmpty(filePath) ? "" : " with " + filePath));
    }
}
