/*
 * Shows kills so far against the level's bot count, as "killed/total". It refreshes only on Start
 * or when UpdateView is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPlayingLifetimeViewController : MonoBehaviour {

	public Text text;

	void Start () {
		UpdateView ();
	}

    public void UpdateView()
    {
        text.text = LevelPlayingSceneController.i.Score.KilledStickman + "/" + LevelPlayingSceneController.Level.NumberOfBot;
	}
}
