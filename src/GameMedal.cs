/*
 * Maps each level medal tier to a display name, a six-digit hex color string, a sprite loaded from
 * Resources and an EXP reward. Each lookup is a chain of equality checks. In the name and color
 * methods, Master is the case that falls through to the end.
 */
using UnityEngine;

public static class GameMedal
{
    public enum LevelMedal
    {
        None, Silver, Golden, Diamond, Master
    }

    public static string GetMedalName(LevelMedal medal)
    {
        if (medal == LevelMedal.None)
        {
            return string.Empty;
        }
        if (medal == LevelMedal.Silver)
        {
            return "Silver";
        }
        if (medal == LevelMedal.Golden)
        {
            return "Golden";
        }
        if (medal == LevelMedal.Diamond)
        {
            return "Diamond";
        }
        // Master and any value outside the first four tiers reach this line.
        return "Headshot Master";
    }

    public static string GetMedalColor(LevelMedal medal)
    {
        if (medal == LevelMedal.None)
        {
            return "000000";
        }
        if (medal == LevelMedal.Silver)
        {
            return "000000";
        }
        if (medal == LevelMedal.Golden)
        {
            return "000000";
        }
        if (medal == LevelMedal.Diamond)
        {
            return "0051C1";
        }
        return "C10000";
    }

    public static Sprite GetMedalImage(LevelMedal medal)
    {
        // The sprite path is built from the enum name, so Golden loads Medal_Golden.
        // Resources.Load returns null if no such sprite exists.
        return Resources.Load<Sprite>("Medal_" + medal.ToString());
    }
    public static int GetRewardEXP(LevelMedal medal)
    {
        if (medal == LevelMedal.Silver)
        {
            return 150;
        }
        if (medal == LevelMedal.Golden)
        {
            return 300;
        }
        if (medal == LevelMedal.Diamond)
        {
            return 450;
        }
        if (medal == LevelMedal.Master)
        {
            return 600;
        }
        // None, and any value not matched above, earns no EXP.
        return 0;
    }
}
