/*
 * Shows either a stored item count or a price for one of four consumable item kinds, chosen by the
 * type string. The count comes from ItemPref and is refreshed on Start and on each OnEnable. The
 * child "Number" holds the count text and the child "PriceLayout" holds the price, and exactly one
 * of the two is left active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemNumberCountController : MonoBehaviour {
    public string type;

    // Use this for initialization
    void Start()
    {
        UpdateNumberCount();
    }

    void OnEnable()
    {
        UpdateNumberCount();
    }

    public void UpdateNumberCount () {
        Transform priceLayout = transform.Find("PriceLayout");
        Transform numberLayout = transform.Find("Number");
        Text numberText = numberLayout.GetComponentInChildren<Text>(true);

        int numberCount = 0;
        // Matching ignores case. A type outside these four leaves the count at 0, so the price is
        // shown.
        if (type.Equals("health", System.StringComparison.OrdinalIgnoreCase))
        {
            numberCount = ItemPref.getHealthItem();
        }
        else if (type.Equals("superdamage", System.StringComparison.OrdinalIgnoreCase))
        {
            numberCount = ItemPref.getSuperDamageItem();
        }
        else if (type.Equals("shield", System.StringComparison.OrdinalIgnoreCase))
        {
            numberCount = ItemPref.getShieldItem();
        }
        else if (type.Equals("freeze", System.StringComparison.OrdinalIgnoreCase))
        {
            numberCount = ItemPref.getFreezeItem();
        }

        numberText.text = numberCount.ToString();

        if (numberCount > 0)
        {
            priceLayout.gameObject.SetActive(false);
            numberLayout.gameObject.SetActive(true);
        }
        else
        {
            priceLayout.gameObject.SetActive(true);
            numberLayout.gameObject.SetActive(false);
        }
    }
}
