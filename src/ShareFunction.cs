/*
 * Static helpers that share the game link through NativeShare, or open store pages with
 * Application.OpenURL. UpdateShareImage removes the old screenshot and asks Unity to capture a new
 * one. delayedShare polls for that file every 0.1 s, then shares it with a text message and
 * invokes onFinish.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class ShareFunction {
    public static string screenshotName = "arrowmaster.png";

    /// <summary>
    /// delayedShare waits on this exact path, so it must match where the capture of screenshotName
    /// is written.
    /// </summary>
    static string screenShotPath = Application.persistentDataPath + "/" + screenshotName ;

    static string GameName = "The Arrow Master - Legendary";
    static string GameLink= "https://play.google.com/store/apps/details?id=com.dungeon.arrowmaster";
    static string StoreLink= "https://play.google.com/store/apps/developer?id=SolveRia";
    public static void ShareLink()
    {
        Debug.Log("Share Link");
        NativeShare.Share(GameLink, string.Empty, GameLink, GameName, "text/plain", true, "Share " + GameName);
    }
    public static void UpdateShareImage() {
        // Deleting first means the existence poll in delayedShare succeeds only after the new
        // capture has been written, since the capture finishes later rather than during this call.
        if (File.Exists(screenShotPath))
        {
            File.Delete(screenShotPath);
        }
        ScreenCapture.CaptureScreenshot(screenshotName);
    }
    
    public static void ShareImage() {
        ShareLink();
    }
    private static IEnumerator delayedShare(System.Action onFinish) {

        // No time limit applies: if the file never appears, the coroutine keeps waiting and
        // onFinish is never called.
        while (!File.Exists(screenShotPath)) {
            yield return new WaitForSeconds(.1f);
        }
        NativeShare.Share("Play " + GameName + " with me" + "\n" + GameLink, new System.Uri(screenShotPath).AbsoluteUri, string.Empty, string.Empty, "image/png", true, string.Empty);
        onFinish();
    }
    public static void Rate() {
        Debug.Log("Rate " + GameLink);
        Application.OpenURL(GameLink);
    }
    public static void MoreGame()
    {
        Application.OpenURL(StoreLink);
    }
}
