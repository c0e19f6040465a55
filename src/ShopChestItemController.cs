/*
 * Shows one chest's image, diamond price, coin reward and champion chance, read from
 * ShopChestList.chests by ChestID each time it is enabled. Clicking spends diamonds when the
 * balance covers the price, adds one stored chest and opens the chest popup; otherwise it shows
 * the not-enough-diamonds notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopChestItemController : MonoBehaviour
{
    public int ChestID;

    public Image Image;
    public Text Price;

    public Text RewardCoin;
    public Text RewardChampion;

    void Start()
    {
        
    }

    private void OnEnable()
    {
        ShopChestList.Chest chest = ShopChestList.chests[ChestID];
        Image.sprite = chest.getImage();
        Price.text = chest.price.ToString();


        RewardCoin.text = "+" + chest.RewardCoin.ToString() + " " + GameLanguage.getText("ShopCoinItemName");
        RewardChampion.text = "+" + chest.RewardChampion.ToString()+"% " + GameLanguage.getText("ShopChestRandomCharacter");
    }

    public void ButtonClick()
    {
        ShopChestList.Chest chest = ShopChestList.chests[ChestID];
        if(GamePref.getDiamond() >= chest.price)
        {
            GamePref.addDiamond(-chest.price);
            // The stored count is raised before Open so the popup's OpenButton can consume it.
            chest.addNumber(1); //ADD CHEST

            chest.Open(); //OPEN CHEST
            
            DiamondController.UpdateUIAll(0, 0.6f);

            ShopCoinController.ItemBuySound();
        }
        else
        {
            DiamondController.NotEnoughDiamondAll();
        }

        
    }
}
