/*
 * Running statistics for one level. The scene controller updates them on each kill, on the
 * player's shots and arrow hits, and restarts the kill streak when the player dies.
 */
using System;
using UnityEngine;

public class LevelPlayingScoreManager : MonoBehaviour
{
    [NonSerialized]
    public int Score;
    [NonSerialized]
    public int KilledStickman;
    [NonSerialized]
    public int MaxKillStreak;
    [NonSerialized]
    public int CurrentKillStreak;
    [NonSerialized]
    public int ShotArrow;
    [NonSerialized]
    public int HitArrow;
    [NonSerialized]
    public int HeadShot;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
