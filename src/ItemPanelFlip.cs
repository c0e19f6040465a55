/*
 * Mirrors a panel for right-handed play through the sign of the x scale: negative when
 * right-handed, positive otherwise. Taking the absolute value first means repeated calls with the
 * same flag change nothing.
 */
using UnityEngine;

public class ItemPanelFlip : MonoBehaviour
{
    public Transform[] items;

    void Start()
    {
    }

    public void rightHand(bool _rightHand)
    {
        foreach (Transform item in items)
        {
            item.localScale = new Vector3((_rightHand ? -1 : 1) * Mathf.Abs(item.localScale.x), item.localScale.y, item.localScale.z);
        }
        transform.localScale = new Vector3((_rightHand ? -1 : 1) * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
    }
}
