/*
 * Handles a coin pickup label from the moment it spawns. It credits cost to GamePref and to the
 * scene's collectedCoin total and shows the amount. It also sets up tweens that grow it from zero
 * size and move it toward the coin icon of the CoinViewController.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinTakeController : MonoBehaviour {
    public int cost = 10;

    // Start is called before the first frame update
    void Start() {
        transform.Find("number").GetComponent<Text>().text = cost.ToString();
        GamePref.addCoin(cost);
        FindObjectOfType<PlayingSceneController>().collectedCoin += cost;
        transform.localScale = new Vector2(0, 0);
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "easeType", "linear", "time", 0.1f));
        var ui = FindObjectOfType<CoinViewController>();
        float showdelay = 0.7f;
        float moveTime = 0.7f;
        iTween.MoveTo(gameObject, iTween.Hash("position", ui.transform.GetComponentInChildren<Image>().transform.position, "easeType", "linear", "time", moveTime, "delay", showdelay));
        ui.updateUI(showdelay + moveTime, 0.6f);
        Destroy(gameObject, showdelay + moveTime);
        ui.updateUI(0, 0.6f);
        Destroy(gameObject, 0);
    }
}
