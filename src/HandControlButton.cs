/*
 * Shows either the "LeftHand" or the "RightHand" child to match the stored handedness. setLeftHand
 * saves the choice through GamePref and then refreshes from the saved value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HandControlButton : MonoBehaviour
{
    private Transform rightHand;
    private Transform lefthand;

    void Start()
    {
        // Both children are found by name once here; updateUI needs both to exist.
        rightHand = transform.Find("RightHand");
        lefthand = transform.Find("LeftHand");

        updateUI();
    }

    public void setLeftHand(bool isLeftHand)
    {
        GamePref.setLeftHand(isLeftHand);

        updateUI();
    }

    private void updateUI()
    {
        if (GamePref.isLeftHand())
        {
            lefthand.gameObject.SetActive(true);
            rightHand.gameObject.SetActive(false);
        }
        else
        {
            lefthand.gameObject.SetActive(false);
            rightHand.gameObject.SetActive(true);
        }
    }
}
