using System;
using UnityEngine.Purchasing;

public class IAPProduct
{
    string productID;
    Action onBuySuccess;

    public IAPProduct(string productID, Action onBuySuccess)
    {
        this.productID = productID;
        this.onBuySuccess = onBuySuccess;
    }

    // A paid answer grants the product first, then tells the caller.
    public void buy(Action<bool> onComplete)
    {
        StoreController.InitiatePurchase(productID, (bool success) =>
        {
            if (success)
            {
                onBuySuccess();
            }
            onComplete(success);
        });
    }
}
