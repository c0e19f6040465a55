/*
 * Shows the player's level number and EXP progress bar. It refreshes when enabled, or when
 * UpdateUIAll updates every instance in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelViewController : MonoBehaviour
{
    public Text LevelName;
    public Image ImageTop;

    void Start()
    {

    }

    private void OnEnable()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        var Level = UserLevelList.GetLevel();
        LevelName.text = ("Level " + (Level.Index + 1).ToString()).ToUpper();
        // Example: 2500 EXP falls in index 2, shown as LEVEL 3, with 500 of 1000 EXP for a fill of
        // 0.5. The last level has ToNextEXP 0 and shows as full.
        ImageTop.fillAmount = Level.ToNextEXP == 0 ? 1 : Mathf.Clamp(Level.GetLevelEXP() / (float)Level.ToNextEXP, 0, 1);
    }

    public static void UpdateUIAll()
    {
        foreach (var c in FindObjectsOfType<LevelViewController>())
        {
            c.UpdateUI();
        }
    }
}
