/*
 * In test builds only, keeps one persistent instance that toggles UI visibility with A and
 * switches the blood type between 0 and 1 with S.
 */
using UnityEngine;

public class TestVersionManager : MonoBehaviour
{
    public static TestVersionManager i;

    void Awake()
    {
        if (!GamePref.isTest)
        {
            // Removes only this component; the GameObject stays.
            Destroy(this);
            return;
        }

        // The first instance survives scene loads, and later duplicates remove their own
        // component.
        if (i == null)
        {
            i = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
        {
            UIHideController.isShowUI.value = !UIHideController.isShowUI.value;
            UIHideController.UpdateUIAll();
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            // Any value other than 0 becomes 0.
            if(BloodTestSwitchController.BloodType.value == 0)
            {
                BloodTestSwitchController.BloodType.value = 1;
            }
            else
            {
                BloodTestSwitchController.BloodType.value = 0;
            }
        }
    }
}
