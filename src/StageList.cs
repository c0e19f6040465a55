/*
 * Builds the stage list once, on first access to levels: two hand-set opening stages followed by
 * 200 generated ones, 202 in all. Each stage gets its index, a saved score preference keyed by
 * that index, a Resources prefab name and medal thresholds derived from its bot count. getMedal
 * turns a score into a medal tier against those thresholds, and GetLevel steps to a neighbouring
 * stage clamped to the list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StageList
{
    public static GameIntegerPreference LastPlayLevel = new GameIntegerPreference("LastPlayLevel", 0);
    static Level[] _levels;
    public static Level[] levels
    {
        get
        {
            if (_levels == null)
            {

                var levelList = new List<Level>();

                // The first stage has 3 bots and a single spawn table covering every score. It
                // also turns off the two-stickman and movement flags, which default to true.
                var level0 = GenerateLevel(0, 3);
                level0.isTwoStickman = false;
                level0.isMove = false;
                level0.StickmanScoreRange = new AutomaticSpawnController.RandomStickmanParameter[] { new AutomaticSpawnController.RandomStickmanParameter()
                {
                    ScoreRange = new Vector2Int(0, int.MaxValue),
                    StickmanRatio = new RandomArray(new float[] { 100, 0, 0, 0, 0, 0, 0, 0 })
                } };
                levelList.Add(level0);

                var level1 = GenerateLevel(1, 5);
                level1.isTwoStickman = false;
                level1.isMove = false;
                // The second stage switches spawn tables by score range: one for 0 to 3 and one
                // for 3 to 5.
                level1.StickmanScoreRange = new AutomaticSpawnController.RandomStickmanParameter[] {
                    new AutomaticSpawnController.RandomStickmanParameter()
                    {
                        ScoreRange = new Vector2Int(0, 3),
                        StickmanRatio = new RandomArray(new float[] { 100, 100, 0, 100, 0, 0, 0, 0 })
                    },
                    new AutomaticSpawnController.RandomStickmanParameter()
                    {
                        ScoreRange = new Vector2Int(3, 5),
                        StickmanRatio = new RandomArray(new float[] { 0, 0, 100, 0, 0, 0, 0, 0 })
                    }
                };
                levelList.Add(level1);

                // Generated stages use indexes 2 to 201 with 6 to 205 bots, one more bot per
                // stage.
                for (int i = 0; i < 200; i++)
                {
                    levelList.Add(GenerateLevel(i + 2, 6 + i));
                }
                _levels = levelList.ToArray();
                // Index and Init run after the array is built, since Init needs the final index
                // for the preference key.
                for (int i = 0; i < _levels.Length; i++)
                {
                    _levels[i].Index = i;
                    _levels[i].Init();
                }
                // Moves the first stage off the unset default of -2 to -1, so it starts in a
                // different state from the rest.
                if (_levels[0].Score.value == -2)
                {
                    _levels[0].Score.value = -1;
                }
            }
            return _levels;
        }
    }

    static Level GenerateLevel(int Index, int NumberOfBot)
    {

        var level = new Level();
        // Index 0 loads GameLevel_1, so resource names are one-based.
        level.ResourceName = "GameLevel_" + (Index + 1);

        level.NumberOfBot = NumberOfBot;

        int silverScore = level.NumberOfBot;
        int masterScore = level.NumberOfBot * 2;

        // For n bots the thresholds are 0, n, the floors of the points 50% and 80% of the way from
        // n to 2n, and 2n. With 3 bots this gives 0, 3, 4, 5, 6.
        level.ScoreMedalRange = new int[] { 0, silverScore, Mathf.FloorToInt(Mathf.Lerp(silverScore, masterScore, 0.5f)), Mathf.FloorToInt(Mathf.Lerp(silverScore, masterScore, 0.8f)), masterScore };

        return level;
    }
    public class Level
    {
        public int Index;
        public string ResourceName;
        public int[] ScoreMedalRange;
        public int NumberOfBot;
        public AutomaticSpawnController.RandomStickmanParameter[] StickmanScoreRange;
        public GameIntegerPreference Score;

        public bool isTwoStickman = true;
        public bool isMove = true;
        public void Init()
        {
            // Each stage's score is stored under LS plus its index, reading -2 when nothing is
            // saved.
            Score = new GameIntegerPreference("LS" + Index, -2);
        }

        public GameMedal.LevelMedal getMedal(int Score)
        {
            // Each threshold is the lower bound of the next tier. With thresholds 0, 3, 4, 5, 6, a
            // score of 4 gives Golden and 6 or more gives Master.
            if (Score < ScoreMedalRange[1])
            {
                return GameMedal.LevelMedal.None;
            }
            if (Score < ScoreMedalRange[2])
            {
                return GameMedal.LevelMedal.Silver;
            }
            if (Score < ScoreMedalRange[3])
            {
                return GameMedal.LevelMedal.Golden;
            }
            if (Score < ScoreMedalRange[4])
            {
                return GameMedal.LevelMedal.Diamond;
            }
            return GameMedal.LevelMedal.Master;
        }

        public Transform GetPrefab()
        {
            return Resources.Load<Transform>(ResourceName);
        }

        public Level GetLevel(int Offset)
        {
            // The local Index hides the field. Out-of-range results clamp, so the last stage with
            // Offset 1 returns itself.
            int Index = this.Index + Offset;
            if (Index < 0)
            {
                return StageList.levels[0];
            }
            if (Index >= StageList.levels.Length)
            {
                return StageList.levels[StageList.levels.Length - 1];
            }
            return StageList.levels[Index];
        }
    }
}
