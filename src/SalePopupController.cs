/*
 * Shows and hides a sale popup through an Animator "show" flag, and decides when a timed sale
 * popup may appear. The timing is a millisecond timestamp of the last show, kept in PlayerPrefs:
 * show writes it and isTimelyPopupShowable compares it with the current time. showSalePopup reuses
 * a popup found under any active Canvas, or instantiates one, then brings it to the front and
 * shows it. A separate counter is scoped to the day and is cleared whenever the stored date
 * differs from today.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SalePopupController : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key of the per-day counter read by getCurrentPrefKey and raised by
	/// addCurrentPrefKey.
	/// </summary>
	private string key = "salePopup";
    private string todayKey = "salePopupToday";
    private Animator _anim;
    private static string timelyPopupKey = "salePopupTimeShow";
    private ShopItemPackagesPref.ItemPackageInfo topSalePackage = null;

    public Text saleText;

    private Animator anim
    {
        get {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }

	void Start() {
        
    }

    void OnEnable()
    {
    }

	public void show(bool random){
        // Stamping the time here makes the interval in isTimelyPopupShowable count from the latest
        // show, whichever path opened the popup.
        resetTimelyPopupShowable();

        gameObject.SetActive(true);
		anim.SetBool("show", true);

	}
		

	private int getCurrentPrefKey() {
        // The day check runs first, so the first read on a new day returns 0.
        UpdateTodayAchievement();
        return PlayerPrefs.GetInt(key, 0);
    }

	private void addCurrentPrefKey() {
        PlayerPrefs.SetInt(key, getCurrentPrefKey() + 1);
        PlayerPrefs.Save();
    }

    private void UpdateTodayAchievement()
    {
        string today = System.DateTime.Now.ToString("dd/MM/yyyy");
        string pref = PlayerPrefs.GetString(todayKey, string.Empty);
        // Any change of the local date string, forward or back, clears the counter.
        if (!pref.Equals(today))
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.SetString(todayKey, today);
            PlayerPrefs.Save();
        }
    }

    public static void showTimelyPopup(int checkTime = 5, bool random = true)
    {
        if (isHasSale() && isTimelyPopupShowable(checkTime))
        {
            showSalePopup(random);
        }
    }

    public static bool isTimelyPopupShowable(int minutes)
    {
        // With no stored time the default "0" makes the elapsed time huge, so the first check
        // passes. Example with minutes 5: a show at 10:00 and a check at 10:04 give 4 minutes and
        // false, while 10:05 gives true. A clock set back before the stored time gives a negative
        // span and false.
        long oldTime = long.Parse(PlayerPrefs.GetString(timelyPopupKey, "0"));
        long currentTime = DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;

        long usedTime = currentTime - oldTime;
        if (TimeSpan.FromMilliseconds(usedTime).TotalMinutes >= minutes)
        {
            return true;
        }
        return false;
    }

    public static void resetTimelyPopupShowable()
    {
        long currentTime = DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
        PlayerPrefs.SetString(timelyPopupKey, currentTime.ToString());
        PlayerPrefs.Save();
    }

    public void hide(){
		anim.SetBool("show", false);
	}

	public void deactive(){
		gameObject.SetActive (false);
	}

	public void clickedBuy(){
		if (topSalePackage == null) {
			return;
		}

		Action<bool> installComplete = delegate (bool isSuccess)
		{
			if (isSuccess) {
				topSalePackage.script.buyPackage ();
				hide ();
			} else {
				// Fail
			}
		};

		// IndexOf turns the package into its position in the catalog, which is the ID
		// purchaseItemsPackage takes; the contents are granted only in the success callback.
		GlobalFunction.purchaseItemsPackage (ShopItemPackagesPref.packages.ToList ().IndexOf (topSalePackage), installComplete);
	}


    public static SalePopupController showSalePopup(bool random = false)
    {
        SalePopupController pop = getAvailableSalePopup();
        if (pop == null)
        {
            pop = SybeViaFunc.InstantiatePopupAdsSize<SalePopupController>("SalePopup");
        }
        // The last sibling is drawn on top of the other children of the same parent.
        pop.transform.SetAsLastSibling();
        pop.show(random);

        return pop;
    }

    private static SalePopupController getAvailableSalePopup()
    {
        foreach (Canvas canvas in FindObjectsOfType<Canvas>())
        {
            // Passing true includes inactive popups, so a hidden popup is reused instead of a new
            // one being made; only the first match is returned.
            foreach (SalePopupController holder in canvas.GetComponentsInChildren<SalePopupController>(true))
            {
                return holder;
            }
        }
        return null;
    }

    public static bool isHasSale()
    {
        return false;
    }
}
