/*
 * The rate-me popup and the static bookkeeping for when to show it. showRateMe counts its calls in
 * PlayerPrefs and opens the popup on every fifth call. This stops once the player has chosen rate
 * or never, both of which store a rated marker. Rating also pays 500 coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateMeController : MonoBehaviour {
    [System.NonSerialized]
    public Popup popup;

    public Text Description;
    /// <summary>
    /// Only the presence of this key matters, because isRated checks HasKey, not the value.
    /// </summary>
    private static string rateMeKey = "rate me";
    private static string rateMeCountKey = "rate me count";
    private static int coinForRate = 500;
    private static int rateMeClamp = 4;

    void Awake() {
        popup = GetComponent<Popup>();
    }

    // Use this for initialization
    void Start () {
        // The localized text is a format string whose {0} receives coinForRate.
        Description.text = string.Format(GameLanguage.getText("RateMeDescription"), coinForRate);
    }

    public void rate() {
        GlobalFunction.rateButton();
        setRated();
        popup.hide();
        GamePref.addCoin(coinForRate);

        // Every coin display in the scene refreshes to the new total.
        foreach (CoinViewController controller in FindObjectsOfType<CoinViewController>()) {
            controller.updateUI(0, 0.6f);
        }
    }

    public void later() {
        popup.hide();
    }

    public void never() {
        setRated();
        popup.hide();
    }

    public static bool showRateMe() {
        if (isRated()) {
            return false;
        }

        // With rateMeClamp 4, the count goes 0, 1, 2, 3, 4 over the first four calls. The fifth
        // call sees 4, resets the count to 0 by adding its negative, and opens the popup.
        if (getRateMeCount() >= rateMeClamp) {
            addRateMeCount(-getRateMeCount());
            Instantiate(Resources.Load<RateMeController>("Rate Me"), SybeViaFunc.uppderCanvas().transform, false);
            return true;
        } else {
            addRateMeCount(1);
        }
        return false;
    }

    public static bool isRated() {
        return PlayerPrefs.HasKey(rateMeKey);
    }

    public static void setRated() {
        PlayerPrefs.SetString(rateMeKey, "rated");
        PlayerPrefs.Save();
    }

    public static int getRateMeCount() {
        return PlayerPrefs.GetInt(rateMeCountKey, 0);
    }

    public static void addRateMeCount(int add) {
        PlayerPrefs.SetInt(rateMeCountKey, getRateMeCount() + add);
        PlayerPrefs.Save();
    }
}
