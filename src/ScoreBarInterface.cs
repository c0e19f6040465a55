/*
 * Contract for a score bar: set a starting score, then add points with a Vector2 origin.
 */
using UnityEngine;

public interface ScoreBarInterface {

    void initValue(int score);
    void addScore(int score,Vector2 scoreFrom = default);
}
