/*
 * Shows one diamond pack from ShopDiamondPref.diamonds by ItemID and runs its IAP purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDiamondItemController : MonoBehaviour
{
    public int ItemID;

    public Text DiamondNumber;
    public Text FreeDiamondNumber;
    public Text Price;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        // ItemID must be below the item count of the current diamond list.
        GlobalCoinFunction.DiamondItem diamondInfo = ShopDiamondPref.diamonds.items[ItemID];
        DiamondNumber.text = diamondInfo.Diamond.ToString() + " " + GameLanguage.getText("ShopDiamondItemName");
        FreeDiamondNumber.text = string.Format(GameLanguage.getText("ShopDiamondFreeDiamond"), diamondInfo.FreeDiamond);
        Price.text = diamondInfo.IAP + " $";
    }
    
    public void ButtonClick()
    {
        GlobalCoinFunction.DiamondItem diamondInfo = ShopDiamondPref.diamonds.items[ItemID];

        GlobalFunction.purchaseDiamond(diamondInfo, (success) => {
            if (success == true)
            {
                // On success grants base plus bonus diamonds together, e.g. 500 + 25 = 525, then
                // refreshes the diamond display.
                GamePref.addDiamond(diamondInfo.Diamond + diamondInfo.FreeDiamond);
                DiamondController.UpdateUIAll(0, 0.6f);

                GetComponentInParent<ShopCoinController>().BuyCoinSound();
            }
        });
    }
}
