/*
 * On Start, picks one gradient from colors at random and gives it to every trail in Trails, so all
 * trails share it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrailRendererRandomImage : MonoBehaviour
{
    public TrailRenderer[] Trails;
    public Gradient[] colors;
    private void Start()
    {
        var g = colors[Random.Range(0, colors.Length)];
        foreach (var t in Trails)
        {
            t.colorGradient = g;
        }
    }
}
