using UnityEngine;
using UnityEngine.UI;

public class GameWinLevelUpController : MonoBehaviour
{
    public Text LevelName;
    public Image ImageTop;

    // Fills the bar from fromProgress up through each level gained to toProgress in one second.
    // The win screen calls it while still hidden and with time stopped: the tween starts once the
    // object is active and runs on unscaled time.
    public void Animate(float fromProgress, float toProgress, int fromLevel, int toLevel)
    {
        TweenAction.addTweenAction(gameObject, (float progress) =>
        {
            int levelUp = Mathf.Min(Mathf.FloorToInt(progress), toLevel - fromLevel);
            LevelName.text = ("Level " + (fromLevel + levelUp).ToString()).ToUpper();
            ImageTop.fillAmount = progress - levelUp;
        }, new Vector2(fromProgress, toLevel - fromLevel + toProgress), 1f).ignoreTimeScale(true);
    }
}
