/*
 * Replays the in-game tutorial. It clears the guide flags, selects weapon 0 and the left hand, and
 * loads the playing scene.
 */
using UnityEngine;

public class GuideButton : MonoBehaviour {

    public void startGuide() {
        GuidePref.resetGuide();
        WeaponPref.weapons[0].setActive();
        GamePref.setLeftHand(true);
        GameSceneManager.playingScene();
    }
}
