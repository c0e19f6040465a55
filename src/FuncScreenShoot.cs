/*
 * Captures a region of the rendered screen into a texture inside a coroutine and hands the texture
 * to a callback; the two-argument form captures the whole screen. A helper also builds a rectangle
 * from two opposite corners.
 */
using System.Collections;
using UnityEngine;

public static class FuncScreenShoot
{
    public static IEnumerator getScreenShoot (Texture2D tex, System.Action<Texture2D> onFinish)
    {
        return getScreenShoot(tex, new Rect(0, 0, Screen.width, Screen.height), onFinish);
    }
    public static IEnumerator getScreenShoot(Texture2D tex, Rect screenRect , System.Action<Texture2D> onFinish)
    {
        // ReadPixels must run after the frame has finished rendering, which is why the capture
        // waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        if(tex == null)
        {
            // Width and height are truncated to whole pixels for a new RGB24 texture when none is
            // supplied.
            tex = new Texture2D((int)screenRect.width, (int)screenRect.height, TextureFormat.RGB24, false);
        }
        // Read screen contents into the texture
        tex.ReadPixels(screenRect, 0, 0);
        // Apply uploads the read pixels so the texture can be drawn.
        tex.Apply();
        tex.wrapMode = TextureWrapMode.Clamp;
        onFinish(tex);
    }


    public static Rect lineToRect(Vector2 point1, Vector2 point2)
    {
        var corner = new Vector2(Mathf.Min(point1.x, point2.x),
                                 Mathf.Min(point1.y, point2.y));
        // Corners (4,1) and (2,5) give a rect at (2,1) with size (2,4), whatever order the points
        // come in.
        return new Rect(corner, new Vector2(Mathf.Abs(point2.x - point1.x),
                                            Mathf.Abs(point2.y - point1.y)));
    }

}
