/*
 * Records in PlayerPrefs which coin packs have been bought at least once, under keys like
 * firstbuy3, where 1 means bought and a missing key means not bought. On wake it hides every
 * first-buy marker in the shop content.
 */
using UnityEngine;

public class ShopCoinFirstBuyController : MonoBehaviour
{
    static string shopcoinFirstBuyKey = "firstbuy";

    // Use this for initialization   
    void Awake()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        var parent = transform.Find("Panels/ShopCoinPanel/Content");
        for (int i = 0; i < parent.childCount; i++)
        {
            var preview = parent.GetChild(i).Find("Preview/Buyfirsttime");
            preview.gameObject.SetActive(false);
        }
    }

    public static void setIDHadBought(int id)
    {
        PlayerPrefs.SetInt(shopcoinFirstBuyKey + id, 1);
        PlayerPrefs.Save();
    }

    public static bool isIDHadBought(int id)
    {
        return PlayerPrefs.GetInt(shopcoinFirstBuyKey + id, 0) == 1;
    }
}
