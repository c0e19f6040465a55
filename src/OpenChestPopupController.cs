/*
 * Runs the chest-opening popup. Start shows the chest's closed sprite. OpenButton uses up one
 * stored chest, credits its coins, may award a random champion the player doesn't own, fills the
 * reward texts and fires the Open animation trigger. The coin display refresh and the reward sound
 * run on delayed coroutines. ChestFullyClosed destroys the popup and calls OpenChest again, so a
 * new popup opens for the next chest with a stored count above zero, and popups keep chaining
 * until none remain.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OpenChestPopupController : MonoBehaviour
{
    /// <summary>
    /// Assigned by OpenChest right after instantiation; Start reads it, so it must be set before
    /// the popup's first frame.
    /// </summary>
    public ShopChestList.Chest chest;

    public Image chestImage;
    public Text[] rewardedCoinTexts;
    public Image[] rewardWarriorImages;
    /// <summary>
    /// Index 0 is the coins-only reward panel and index 1 the champion reward panel; Awake hides
    /// both and OpenButton shows exactly one.
    /// </summary>
    public Transform[] rewardedTransforms;
    public ParticleSystem ParticleSystem;
    public Transform OpenButtonTransform;
    public Transform ReceiveGiftButton;

    public AudioSource AudioSource;

    private Animator _anim;

    public Popup popup;


    private Animator anim
    {
        get
        {
            if (_anim == null)
            {
                _anim = GetComponent<Animator>();
            }
            return _anim;
        }
    }
    
    private void Awake()
    {
        foreach (Transform rewarded in rewardedTransforms)
        {
            rewarded.gameObject.SetActive(false);
        }
    }
    
    void Start()
    {
        chestImage.sprite = chest.getImage();

        OpenButtonTransform.gameObject.SetActive(true);
    }

    public void OpenButton()
    {
        OpenButtonTransform.gameObject.SetActive(false);

        // Decrements the stored count; addChest clamps it at zero.
        chest.addNumber(-1);

        GamePref.addCoin(chest.RewardCoin);
        // The coin display refreshes 1.15 s later and the sound plays at 0.7 s, spacing the
        // feedback out from the button press.
        StartCoroutine(SybeViaFunc.delayCoroutineRealtime(()=> {
            CoinViewController.UpdateUIAll(0, 0.6f);
        }, 1.15f));

        StartCoroutine(SybeViaFunc.delayCoroutineRealtime(() =>
        {
            RewardedSound();
        }, 0.7f));

       

        // Candidates are armors at or past their expiry time, the same test UpdateUI uses to show
        // buy buttons, excluding the armor with index 0.
        ShopArmorList.Armor[] championNotPurchased = ShopArmorList.armors.Where(armor => armor.pref.getUsedTime() >= armor.expiryTime && armor.index != 0).ToArray();
        bool rewardedChampion = false;
        // Rolls 0–100 against the chest's percentage; for example, with RewardChampion 40 a roll
        // of 39.5 wins. With no candidates, no roll is made.
        if (championNotPurchased.Length != 0 && Random.Range(0f, 100f) < chest.RewardChampion)
        {
            rewardedChampion = true;

            if (championNotPurchased != null && championNotPurchased.Length != 0)
            {
                // Random.Range with int arguments excludes the upper bound, so the index stays
                // inside the array.
                ShopArmorList.Armor armor = championNotPurchased[Random.Range(0, championNotPurchased.Length)];

                // The won armor is bought and equipped at once, then every armor item and coin
                // shop controller is refreshed or flagged.
                armor.pref.buy();

                ShopArmorList.setCurrentArmor(ShopArmorList.armors.ToList().IndexOf(armor));

                ShopArmorItemController.UpdateUIAll();

                foreach (ShopCoinController controller in GameObject.FindObjectsOfType<ShopCoinController>())
                {
                    controller.changedWeapon = true;
                }

                foreach(Image image in rewardWarriorImages)
                {
                    image.sprite = armor.getImage();
                }

            }
        }

        foreach(Text text in rewardedCoinTexts)
        {
            text.text = chest.RewardCoin.ToString();
        }

        if (rewardedChampion)
        {
            rewardedTransforms[1].gameObject.SetActive(true);
        }
        else
        {
            rewardedTransforms[0].gameObject.SetActive(true);
        }

        anim.SetTrigger("Open");
    }

    public void OpenChestImage()
    {
        chestImage.sprite = chest.getImageOpen();
    }

    public void RewardedSound()
    {
        AudioSource.time = 0;
        AudioSource.Play();

        volumeDown = true;
        StartCoroutine(SybeViaFunc.delayCoroutineRealtime(() =>
        {
            if (volumeDown == true)
            {
                volumeDown = false;
            }
        }, AudioSource.clip.length));
    }

    private bool volumeDown;
    private void OnDestroy()
    {
        if (volumeDown == true)
        {
            volumeDown = false;
        }
    }

    public void CloseButton()
    {
        popup.hide();
    }

    public void ChestFullyClosed()
    {
        // Destroy takes effect at the end of the frame, so the following call still runs and may
        // open the next chest's popup.
        Destroy(gameObject);

        OpenChest();
    }

    /// <summary>
    /// With no chest given, takes the first chest in list order with a stored count above zero;
    /// when none exists, nothing is shown.
    /// </summary>
    public static void OpenChest(ShopChestList.Chest chest = null)
    {
        if(chest == null)
        {
            chest = ShopChestList.getAvailableChest();
        }

        if (chest != null)
        {
            OpenChestPopupController controller = SybeViaFunc.InstantiatePopupAdsSize<OpenChestPopupController>("Open Chest Popup");
            controller.chest = chest;

            controller.popup.show();
        }
    }

    public static bool IsAvailable()
    {
        ShopChestList.Chest chest = ShopChestList.getAvailableChest();
        if (chest != null)
        {
            return true;
        }
        return false;
    }
}
