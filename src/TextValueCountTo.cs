/*
 * Counts a Text's integer up from its displayed value to a target over a duration in unscaled
 * time. newValueTo starts the count after an optional real-time delay and parses the current text
 * as the start value, so the text must hold a plain integer. Update advances the value each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextValueCountTo : MonoBehaviour
{
    float countDeltaTime = 0.025f;

    Text text;
    
    float currentCountTime;
    double currentValue;

    float duration;
    long valueTo;
    float time = 0;

    // Use this for initialization
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentValue == valueTo)
        {
            return;
        }

        // Counting only goes upward. A target at or below the current value is shown immediately.
        if (valueTo <= currentValue)
        {
            currentValue = valueTo;
            text.text = ((long)currentValue).ToString();

        }
        else if (time < duration)
        {
            time += Time.unscaledDeltaTime;

            if (time >= duration)
            {
                currentValue = valueTo;
                text.text = valueTo.ToString();
            }
            else
            {
                double totalCount = valueTo - currentValue;
         
                float remainTime = duration - time;

                // Each frame adds the share of the remaining gap that equals its share of the
                // remaining time. For example, 0 to 100 over 1 second with 0.1 s frames adds
                // 100*0.1/0.9 ≈ 11.1, then 88.9*0.1/0.8 ≈ 11.1.
                currentValue += totalCount * (Time.unscaledDeltaTime / remainTime);
                currentCountTime += Time.unscaledDeltaTime;
                // The text is rewritten at most once per 0.025 seconds of accumulated time, not
                // every frame.
                if(currentCountTime > countDeltaTime)
                {
                    currentCountTime -= countDeltaTime;
                    text.text = ((long)currentValue).ToString();
                }
            }
        }
    }

    public void newValueTo(long valueTo, float duration = 0.65f, float delay = 0)
    {
        StartCoroutine(_newValueTo(valueTo, duration, delay));
    }

    public IEnumerator _newValueTo(long valueTo, float duration = 0.65f, float delay = 0)
    {
        yield return new WaitForSecondsRealtime(delay);
        this.duration = duration;
        this.time = 0;
        this.valueTo = valueTo;
        this.currentCountTime = 0;
        this.currentValue = long.Parse(this.text.text);
    }
}
