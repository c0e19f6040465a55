/*
 * Serializable shop data: coin packs, diamond packs, armor prices and chest contents. Each coin
 * item looks up its IAP product by ProductID the first time it is read, then keeps it.
 */
using UnityEngine;
using System;
 

 

[System.Serializable]
public static class GlobalCoinFunction
{
	[System.Serializable]
	public class ShopCoinInformation
	{
		public int BestPriceIndex;
		public int MostPopularIndex;
		public ShopCoinItem[] items;
	}

	[System.Serializable]
	public class ShopCoinItem
	{
		public string ProductID;
		public int coin;
		public int freecoin;
		public string price;
		/// <summary>
		/// Starts as an action that does nothing, so invoking it before a handler is assigned has
		/// no effect.
		/// </summary>
		public System.Action OnBuySuccess=()=> { };
		IAPProduct _IAPProduct;
		 
		public IAPProduct IAPProduct
        {
			get
            {
				// The lookup runs whenever the cached value is null, so a lookup that returns null
				// is tried again on the next read.
				if (_IAPProduct== null)
                {
					_IAPProduct = IAPProductList.GetProductByName(ProductID);
				}
			 
				 
				return _IAPProduct;
			}

        }
	}

	[System.Serializable]
	public class ArmorInformation
	{
		public int Coin;
		public int DiamondPrice;
		public int VideoView;
		public string IAP;
		public string Saled_IAP;
		public float IAPSale;
	}


	[System.Serializable]
	public class ChestItem
	{
		public int Coin;
		public float ArmorPercentage;
		public int DiamondPrice;
	}

	[System.Serializable]
	public class ShopDiamondInformation
	{
		public DiamondItem[] items;
	}

	[System.Serializable]
	public class DiamondItem
	{
		public int Diamond;
		public int FreeDiamond;
		public string IAP;
	}
}
