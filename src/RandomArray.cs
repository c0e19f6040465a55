/*
 * Picks an index with probability proportional to its weight. The constructor lays the weights end
 * to end as intervals; weights {1, 3} give (0,1) and (1,4) with a total of 4, and a draw of 2.5
 * lands in index 1.
 */
using UnityEngine;

public class RandomArray
{
    float[] Ranges;
    Vector2[] PositionRanges;
    float TotalLength = 0;

    public RandomArray(float[] Ranges)
    {
        this.Ranges = Ranges;
        PositionRanges = new Vector2[Ranges.Length];
        for (int i = 0; i < Ranges.Length; i++)
        {
            PositionRanges[i] = new Vector2(TotalLength, TotalLength + Ranges[i]);
            TotalLength += Ranges[i];
        }
    }

    public int GetRandomIndex()
    {
        float Pos = Random.Range(0, TotalLength);
        for (int i = 0; i < Ranges.Length; i++)
            if (Ranges[i] > 0 && UniversalFunc.isBeetween(Pos,
				PositionRanges[i].x, PositionRanges[i].y))
                return i;
        // Reached only when no interval matches, such as when every weight is zero.
        return 0;
    }
}
