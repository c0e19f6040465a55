/*
 * Persistent flags recording which tutorial steps are done. Each flag defaults to false.
 */
using UnityEngine;

public static class GuidePref {

    public static GameBooleanPreference isStartGuided = new GameBooleanPreference("StartGuideKey", false);
    public static GameBooleanPreference isAimingGuided = new GameBooleanPreference("AimGuideKey", false);
    public static GameBooleanPreference isBoomGuided = new GameBooleanPreference("BoomGuideKey", false);
    public static GameBooleanPreference isItemGuided = new GameBooleanPreference("AimItemKey", false);

    /// <summary>
    /// isStartGuided is left untouched, so only the three in-game steps run again and the start
    /// menu guide does not.
    /// </summary>
    public static void resetGuide() {
        isAimingGuided.setValue(false);
        isBoomGuided.setValue(false);
        isItemGuided.setValue(false);

    }
}
