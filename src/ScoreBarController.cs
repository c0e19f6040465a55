/*
 * Shows a score in the Text under the child "Value". When HideScore is set, the text is disabled
 * again after every update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBarController : MonoBehaviour, ScoreBarInterface
{
    Text text;
    public bool HideScore;
    void Awake()
    {
        text = transform.Find("Value").GetComponent<Text>();
        if(HideScore)
        {
            text.enabled = false;
        }
    }

    public void initValue(int score)
    {
        text.text = "" + score;
        if (HideScore)
        {
            text.enabled = false;
        }
    }

    public void addScore(int add, Vector2 scoreFrom)
    {
        // The displayed text itself holds the running total: each add parses it and writes back
        // the sum, so a label that is not a plain integer makes int.Parse throw.
        text.text = "" + (int.Parse(text.text) + add);
        if (HideScore)
        {
            text.enabled = false;
        }
    }
}
