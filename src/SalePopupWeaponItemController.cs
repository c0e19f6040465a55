/*
 * Fills a weapon card from WeaponPref.weapons[WeaponID]: the name, a sprite loaded from Resources
 * as "img_" plus resourceName, the delay and power texts, and a damage bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class SalePopupWeaponItemController : MonoBehaviour
{
    public int WeaponID;

    void Start()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        var weapon = WeaponPref.weapons[WeaponID];

        transform.Find("Name").GetComponentInChildren<Text>().text = weapon.name;

        var image = Resources.Load("img_" + weapon.resourceName, typeof(Sprite)) as Sprite;
        transform.Find("Image").GetComponent<Image>().sprite = image;

        var info = transform.Find("Info");
        // Damage is used directly as the bar's fill amount, which Unity keeps between 0 and 1.
        info.Find("Damage/Value/Image").GetComponent<Image>().fillAmount = weapon.damage;
        info.Find("Delay/Value").GetComponentInChildren<Text>().text = weapon.delayDescribe;
        info.Find("Power/Value").GetComponentInChildren<Text>().text = weapon.superDamageDescribe;
    }
}
