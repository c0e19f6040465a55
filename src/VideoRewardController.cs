/*
 * Runs the reward popup shown after a rewarded video. When an ad is ready and reports success, it
 * picks two items and a coin amount at random, shows them, and grants them when the player
 * collects. The static instance keeps one view at a time, created from a Resources prefab if none
 * is present. UpdateContent must run before collectButton, because it sets the items and coins
 * that collectButton grants and then clears.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class VideoRewardController : MonoBehaviour
{
    public VideoRewardItemContentController item1;
    public VideoRewardItemContentController item2;

    public ItemInfo[] itemsInfo;
    public VideoRewardCoinContentController coinItem;
    private ItemInfo[] items;
    private int numberOfCoin;
    public static VideoRewardController instance;
    void Awake()
    {
        instance = this;
    }
    public static void potentialVideoReward()
    {
        if(GlobalFunction.checkreadyvideoads()){
            GlobalFunction.itemVideoRewardAds(
                ()=> {

                },
                (success)=> {
                    if(success){
                        showVideoReward();
                    }
                }
            );
        }
    }
    public static void showVideoReward()
    {
        if (instance == null)
        {
           instance = newVideoRewardView();
        }
        instance.UpdateContent();
        instance.GetComponent<Popup>().show();
    }
    private static VideoRewardController newVideoRewardView()
    {
        var prefab = Resources.Load<VideoRewardController>("VideoReward");
        // The view is parented to the canvas with the highest sortingOrder so it draws above the
        // others; worldPositionStays false keeps the prefab's local layout.
        var view = Instantiate(prefab, FindObjectsOfType<Canvas>().OrderBy(canvas => canvas.sortingOrder).LastOrDefault().transform, false);
        instance = view;
        return view;
    }
    public void UpdateContent()
    {

        foreach (var itemInfo in itemsInfo)
        {
            // Each item gets a random sort key from 0 to 99 and a fresh count of how many the
            // player owns.
            itemInfo.subID = Random.Range(0, 100);
            itemInfo.updateCurrentItemNumber();
        }
        // Items the player holds fewer than 5 of are preferred. With fewer than two such items,
        // all items become candidates, so itemsInfo needs at least two entries.
        var items = itemsInfo.Where(itemInfo => itemInfo.paramCurrentItemNumber < 5);
        if (items.Count() < 2)
        {
            items = itemsInfo;
        }
        // Sorting by the random keys shuffles the candidates, and the first two are offered. The
        // local items, item1 and item2 hide the fields of the same names.
        var itemArray = items.OrderBy(item => item.subID).ToArray();

        // The three random shares sum to 1, and this scale of 1 to 2 stretches them before Lerp
        // clamps each to 0..1.
        float randomScale = Random.Range(1f, 2f);
        var item1 = itemArray[0];
        var item2 = itemArray[1];
        var randomValues = randomValue(3);

        // Each item amount lands between 1 and 3. For example, a share of 0.4 with scale 1.5 gives
        // t 0.6, Lerp 1.8004, rounded up to 2 items.
        var number1 = Mathf.CeilToInt(Mathf.Lerp(0.001f, 3, randomValues[0] * randomScale));
        var number2 = Mathf.CeilToInt(Mathf.Lerp(0.001f, 3, randomValues[1] * randomScale));
        // Coins come out as 100 or 200. For example, a share of 0.2 with scale 1.5 gives t 0.3,
        // Lerp about 0.6, rounded up to 1, times 100.
        var numberofcoin = (Mathf.CeilToInt(Mathf.Lerp(0.001f, 2f, randomValues[2] * randomScale))) * 100;


        item1.collectNumber = number1;
        item2.collectNumber = number2;
        this.items = new ItemInfo[] { item1, item2 };
        this.numberOfCoin = numberofcoin;

        coinItem.setValue(numberOfCoin);
        // this.item1 and this.item2 are the UI slots, filled from the chosen ItemInfo entries.
        this.item1.setValue(item1.collectNumber, item1.sprite);
        this.item2.setValue(item2.collectNumber, item2.sprite);
    }
    private float[] randomValue(int length)
    {
        // Returns length random values scaled so they add up to 1, such as 0.2, 0.3 and 0.5.
        var result = new float[length];
        float sum = 0;
        for (int i = 0; i < length; i++)
        {
            result[i] = Random.Range(0f, 1f);
            sum += result[i];
        }
        for (int i = 0; i < length; i++)
        {
            result[i] = result[i] / sum;
        }
        return result;
    }
    public void collectButton()
    {
        GetComponent<Popup>().hide();
        // items is null when nothing is pending, so repeat clicks grant nothing.
        if (items == null)
        {
            return;
        }
        if (numberOfCoin > 0)
        {
            GamePref.addCoin(numberOfCoin);
            CoinViewController.UpdateUIAll(0f, 0.6f);
        }
        foreach (var item in items)
        {
            item.addItem();
        }
        // Clearing after granting means each UpdateContent pays out once.
        items = null;
        numberOfCoin = 0;
    }

    private void OnDestroy()
    {
        // Clears the static reference only if it still points at this view, so a newer view stays
        // registered.
        if(instance == this)
            instance = null;
    }

    [Serializable]
    public class ItemInfo
    {
        public string name;
        public Sprite sprite;
        /// <summary>
        /// Filled at runtime by UpdateContent and not saved with the object.
        /// </summary>
        [NonSerialized]
        public int subID;
        [NonSerialized]
        public int collectNumber;
        [NonSerialized]
        public int paramCurrentItemNumber;

        

        public void addItem()
        {
            if(collectNumber <= 0)
                return;
            // Names are matched exactly; any name other than health, super damage or shield adds
            // freeze items.
            if (name.Equals("health"))
            {
                ItemPref.addHealthItem(collectNumber);
            }
            else if (name.Equals("super damage"))
            {
                ItemPref.addSuperDamageItem(collectNumber);
            }
            else if (name.Equals("shield"))
            {
                ItemPref.addShieldItem(collectNumber);
            }
            else
            {
                ItemPref.addFreezeItem(collectNumber);
            }
            // Refreshes every item counter in the scene so the new totals show at once.
            foreach (var child in FindObjectsOfType<ItemNumberCountController>())
            {
                child.UpdateNumberCount();
            }
        }
        public void updateCurrentItemNumber()
        {
            if (name.Equals("health"))
            {
                paramCurrentItemNumber = ItemPref.getHealthItem();
            }
            else if (name.Equals("super damage"))
            {
                paramCurrentItemNumber = ItemPref.getSuperDamageItem();
            }
            else if (name.Equals("shield"))
            {
                paramCurrentItemNumber = ItemPref.getShieldItem();
            }
            else
            {
                paramCurrentItemNumber = ItemPref.getFreezeItem();
            }
        }
    }
}
