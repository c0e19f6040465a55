/*
 * Binds one catalog package, chosen by packageID, to a shop row and handles its purchase. On each
 * enable, UpdateView shows the title and price and wires the buy button, or deactivates the row
 * when the package's script reports it cannot be bought. A successful purchase refreshes item
 * counters, every active package row and the item panels, then fires onBought, plays a sound and
 * logs an event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopItemPackageController : MonoBehaviour
{
    public int packageID;

    public UnityEvent onBought;

    private ShopItemPackagesPref.ItemPackageInfo package
    {
        get {
            return ShopItemPackagesPref.packages[packageID];
        }
    }

    void Awake()
    {
    }

    void OnEnable()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        if (package.script.isAvailableToBuy())
        {
            transform.Find("Title").GetComponentInChildren<Text>().text = package.title;
            var buyButtonTransform = transform.Find("Content/Buy");
            buyButtonTransform.GetComponentInChildren<Text>().text = package.script.Price();
            var btn = buyButtonTransform.GetComponentInChildren<ButtonLurchController>();
            // Replacing the event instead of adding to it keeps repeated enables from stacking
            // several clickedBuy listeners.
            btn.onClicked = new UnityEvent();
            btn.onClicked.AddListener(clickedBuy);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void clickedBuy()
    {
        Action<bool> installComplete = delegate (bool isSuccess)
        {
            if (isSuccess)
            {
                var itemNumCouner = FindObjectsOfType<ItemNumberCountController>();
                foreach (var counter in itemNumCouner)
                {
                    counter.UpdateNumberCount();
                }

                // Running UpdateView again lets rows whose package can no longer be bought hide
                // themselves; rows that are already deactivated are not found by
                // FindObjectsOfType.
                var shopPacks = FindObjectsOfType<ShopItemPackageController>();
                foreach (var pack in shopPacks)
                {
                    pack.UpdateView();
                }

                onBought.Invoke();

                ItemPanelController.UpdateUIAll();
                ShopCoinController.ItemBuySound();

                GlobalFunction.PushEvent("Success Item " + packageID);
            }
            else
            {
                GlobalFunction.PushEvent("Fail Item " + packageID);
            }
        };

        GlobalFunction.purchaseItemsPackage(packageID, installComplete);
    }
}
