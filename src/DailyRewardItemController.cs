/*
 * One day slot in the daily reward list; it shows either its day label or its tick, never both.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItemController : MonoBehaviour
{
    public Transform dayText;
    public Transform tick;

    void Start()
    {

    }

    public void setTick(bool tick)
    {
        dayText.gameObject.SetActive(!tick);   
        this.tick.gameObject.SetActive(tick);
    }
}
