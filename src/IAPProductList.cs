/*
 * Makes a purchasable product whose grant looks the id up among coin packs, then item packages,
 * then the diamond revive id.
 */
using System.Linq;

public static class IAPProductList
{
    public static IAPProduct GetProductByName(string productID)
    {
        return new IAPProduct(productID, () =>
        {
            // Both lookups always run; a coin pack wins over a package with the same id, and an id
            // found nowhere grants nothing.
            var coin = ShopCoinPref.coinsInformation.items.FirstOrDefault(item => item.ProductID == productID);
            var package = ShopItemPackagesPref.packages.FirstOrDefault(item => item.ProductID == productID);
            if (coin != null)
            {
                coin.OnBuySuccess();
            }
            else if (package != null)
            {
                package.OnBuySuccess();
            }
            else if (productID == "arrowmaster.diamondrevive")
            {
                GamePref.isDiamondRevive.value = true;
            }
        });
    }
}
