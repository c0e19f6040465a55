/*
 * Picks values at random with chances proportional to each element's Frequency. The constructor
 * turns the frequencies into cumulative boundaries, and GetRandomValue draws a uniform number over
 * the total and returns the first element whose span contains it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FrequencyArray<T> 
{
    private Element[] List;
    private float[] FrequencyPosition;
    private float FrequencyLength;
    public FrequencyArray(Element[] List)
    {
        this.List = List;

        float currentValue = 0;
        List<float> posList = new List<float>();
        posList.Add(0);
        for(int i=0; i<List.Length; i++)
        {
            currentValue += List[i].Frequency;
            posList.Add(currentValue);
        }

        this.FrequencyPosition = posList.ToArray();
        this.FrequencyLength = currentValue;
    }

    public T GetRandomValue()
    {
        float randomValue = UnityEngine.Random.Range(0, FrequencyLength);
        for(int i=0; i<List.Length; i++)
        {
            // Boundaries are inclusive, so a draw landing exactly on a boundary goes to the
            // earlier element; with frequencies 1 and 3 the positions are 0, 1, 4, and a draw of
            // 2.5 returns the second value.
            if(FuncMath.isBeetween(randomValue,FrequencyPosition[i],FrequencyPosition[i+1]))
            {
                return List[i].Value;
            }
        }
        // Reached when the list is empty, giving T's default.
        return default(T);
    }
    public class Element
    {
        public float Frequency;
        public T Value;
    }
}
