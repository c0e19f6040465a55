/*
 * In-game panel for consumable items: shield, health, freeze and super arrow. Tapping an item uses
 * a stored count if there is one. Otherwise it buys the item on the spot for the price shown in
 * the panel's own label. Either way, the cost is taken only when the player character reports that
 * the item was applied. Picked-up items add to the stored counts, and the count labels refresh
 * after a delay. The target character is the first live archer found through the scene's drag
 * consoles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class ItemPanelController : MonoBehaviour
{
    ShopCoinController shopCoin;
    public ItemPanelPowerButtonController PowerButton;

	void Start()
    {
		
	}

    void Update()
    {
        // Keyboard shortcuts, Q for health and E for shield, work only while GamePref.isTest is
        // set.
        if (GamePref.isTest)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                touchedHealth();
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                touchedShield();
            }
        }
    }

    public void UpdateItemNumber()
    {
        ItemNumberCountController[] list = GetComponentsInChildren<ItemNumberCountController>(true);
        foreach(ItemNumberCountController item in list)
        {
            item.UpdateNumberCount();
        }
    }

    public void touchedShield()
    {
        StickmanArcherCharacter player = getPlayer();
        if (player == null)
        {
            return;
        }
        // The price is parsed from the Text under "Shield/shield", so that label must hold a plain
        // integer; otherwise int.Parse throws before anything is spent.
        int defaultPrice = int.Parse(transform.Find("Shield/shield").GetComponentInChildren<Text>().text);
        // Stored items are used before coins. The count drops only when addShield returns true, so
        // a refused shield costs nothing.
        if (ItemPref.getShieldItem() > 0)
        {
            if (player.addShield(false, true,5))
            {
                ItemPref.addShieldItem(-1);
                UpdateItemNumber();
            }
        }
        else
        {
            // Coins are checked before the attempt but deducted only after addShield succeeds; for
            // example, a price of 30 with 50 coins leaves 20, and only on success.
            if (GamePref.getCoin() >= defaultPrice)
            {
                if (player.addShield(false, true, 5))
                {
                    GamePref.addCoin(-defaultPrice);
                    updateCoinUI();
                }
            }
            else
            {
                notEnoughCoin();
            }
        }
    }

    public void touchedHealth()
    {
        StickmanArcherCharacter player = getPlayer();
        if (player == null)
        {
            return;
        }
        int defaultPrice = int.Parse(transform.Find("Health/health").GetComponentInChildren<Text>().text);
        if (ItemPref.getHealthItem() > 0)
        {
            // Same pattern as shields, but a health item taken from stock also counts toward the
            // use-item achievement; a coin purchase does not.
            if (player.addHealth(100))
            {
                ItemPref.addHealthItem(-1);
                ArchievementList.instance.addUseItemArchievement(1);
                UpdateItemNumber();
            }
        }
        else
        {
            if (GamePref.getCoin() >= defaultPrice)
            {
                if (player.addHealth(100))
                {
                    GamePref.addCoin(-defaultPrice);
                    updateCoinUI();
                }
            }
            else
            {
                notEnoughCoin();
            }
        }
    }

    public void touchedFreeze()
    {
		StickmanArcherCharacter player = getPlayer ();
		if (player == null) {
			return;
		}
		int defaultPrice = int.Parse(transform.Find("Freeze/freeze").GetComponentInChildren<Text> ().text);
		if (ItemPref.getFreezeItem () > 0) {
			// freezeEnemy(false) gates the spending the same way: a refused freeze keeps both the
			// item and the coins.
			if (player.freezeEnemy (false)) {
				ItemPref.addFreezeItem (-1);
                ArchievementList.instance.addUseItemArchievement(1);
				UpdateItemNumber();
			}
		} else {
            if (GamePref.getCoin() >= defaultPrice)
            {
				if (player.freezeEnemy (false)) {
					GamePref.addCoin (-defaultPrice);
					updateCoinUI ();
				}
			}else{
				notEnoughCoin();
			}
		}
    }
		
	/// <summary>
	/// The stored count rises at once, but the label refresh waits duration seconds. Invoke finds
	/// updateUI by its name, so renaming that method stops the delayed refresh.
	/// </summary>
	public void takeHealthItem(GameplayHealthItemController item,float duration){
		ItemPref.addHealthItem(1);
		item.DestroyItem ();
		Invoke ("updateUI", duration);
	}

	public void takeShieldItem(GameplayShieldItemController item, float duration){
		ItemPref.addShieldItem(1);
		item.DestroyItem ();
		Invoke ("updateUI", duration);
	}

	public void takeFreezeItem(GameplayFreezeItemController item, float duration){
		ItemPref.addFreezeItem(1);
		item.DestroyItem ();
		Invoke ("updateUI", duration);
	}

	public void takeSuperArrowItem(GameplaySuperArrowItemController item, float duration){
		ItemPref.addSuperDamageItem(1);
		item.DestroyItem ();
		Invoke ("updateUI", duration);
	}

	/// <summary>
	/// Removing the body and collider stops physics on the item. It then slides linearly to where
	/// owner is when this call starts and is destroyed when the slide ends, so a moving owner is
	/// not followed.
	/// </summary>
	public void takeItem(Transform item ,Transform owner,float duration){
		Destroy (item.GetComponent<Rigidbody2D> ());
		Destroy (item.GetComponent<BoxCollider2D> ());
		iTween.MoveTo (item.gameObject, iTween.Hash ("position", owner.position, "easeType", "linear", "time", duration));
		Destroy (item.gameObject, duration);
	}

	void updateCoinUI ()
	{
		CoinViewController[] list = FindObjectsOfType<CoinViewController> ();
		foreach (CoinViewController coin in list) {
			coin.updateUI (0, 0.6f);
		}
	}

	public void notEnoughCoin(){
		if (shopCoin == null) {
			// Created once under the upper canvas, keeping its local layout; later calls only show
			// the same instance again.
			shopCoin = Instantiate (Resources.Load<ShopCoinController> ("ShopCoins"), SybeViaFunc.uppderCanvas ().transform, false);
		}
		shopCoin.show(2);
	}

	/// <summary>
	/// Refreshes all four count labels from the stored counts. Each helper returns quietly when its
	/// child path is missing, so a panel lacking a slot still updates the rest.
	/// </summary>
	public void updateUI(){
		updateShield ();
		updateHealth ();
		updateFreeze ();
        updateSA();
	}

	void updateShield(){
		Transform item = transform.Find ("Shield/shield");
		if (item == null) {
			return;
		}
		int value = ItemPref.getShieldItem ();
		updateUI(item, value);
	}

	void updateHealth(){
		Transform item = transform.Find ("Health/health");
		if (item == null) {
			return;
		}
		int value = ItemPref.getHealthItem ();
		updateUI(item, value);
	}

	void updateFreeze(){
		Transform item = transform.Find ("Freeze/freeze");
		if (item == null) {
			return;
		}
		int value = ItemPref.getFreezeItem ();
		updateUI(item, value);
	}

    public void updateSA()
    {
        Transform item = transform.Find("Super Arrow/superarrow");
        if (item == null)
        {
            return;
        }
        int value = ItemPref.getSuperDamageItem();
        updateUI(item, value);
    }

	public void updateUI(Transform item, int value){
        // Each slot needs a "Number/Text" child with a Text component; if it is missing, this line
        // throws.
        Text number = item.Find("Number/Text").GetComponent<Text>();
        number.text = "" + value;
        Image icon = item.Find("icon").GetComponent<Image>();
        Image bg = item.GetComponent<Image>();
        Image numberBackground = item.Find("Number").GetComponent<Image>();
    }

    Color changeAlpha(Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Children are toggled only while the Animator's "show" bool is false; while it is true, the
    /// call does nothing.
    /// </summary>
    public void showPanel(bool show)
    {
        if (!GetComponent<Animator>().GetBool("show"))
        {
            foreach (Transform item in transform)
            {
                item.gameObject.SetActive(show);
            }
        }
    }

    public void _showPanel()
    {
        showPanel(true);
    }

    public void _hidePanel()
    {
        showPanel(false);
    }

    /// <summary>
    /// Scans every DragConsoleController in the loaded scenes and checks the StickmanUpdater found
    /// under each console's parent. It accepts the first one whose stickman is present, has health
    /// above zero, and has a living archer, and returns null if none qualifies. The returned
    /// character is reached through the console itself, not through the updater that passed the
    /// check.
    /// </summary>
    public StickmanArcherCharacter getPlayer()
    {
        return FindObjectsOfType<DragConsoleController>().
            Where(DragConsole=> {
                StickmanUpdater updater = DragConsole.transform.parent.GetComponentInChildren < StickmanUpdater>();
                if(updater == null)
                {
                    return false;
                }
                if(updater.stickman == null || updater.stickman.health.currentHealth <=0 || updater.stickman.archer == null || updater.stickman.archer.alive == false)
                {
                    return false;
                }
                return true;
            })
            .Select(DragConsole => DragConsole.stickman.stickman).FirstOrDefault();
    }

    /// <summary>
    /// Refreshes the count labels on every item panel in the loaded scenes.
    /// </summary>
    public static void UpdateUIAll()
    {
        foreach( ItemPanelController itemPanelController in FindObjectsOfType<ItemPanelController>())
        {
            itemPanelController.updateUI();
        }
    }
}
