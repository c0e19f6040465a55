/*
 * Builds and wires a stickman archer under this object on Awake. It loads the prefab named
 * stickmanName from Resources, or reuses a StickmanArcherCharacter already among the children. It
 * then applies facing, layer type, armor and health-bar color, and forwards the character's
 * arrow-hit, health and death events through its own UnityEvents. onInitialized fires at the end
 * of Awake even when no prefab loads, in which case stickman stays null.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StickmanUpdater : MonoBehaviour
{
	[System.Serializable]
	public class InitializedEvent : UnityEvent<StickmanUpdater>
	{}

	[System.Serializable]
	public class HealthChange : UnityEvent<float, float, StickmanArcherCharacter.HealthChangeType>
	{}

	public string stickmanName;
	public bool normalType = true;
	public bool dieforCoin;

	[NonSerialized] public StickmanArcherCharacter stickman;

	public InitializedEvent onInitialized = new InitializedEvent();
	public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent();

	public bool useTrialArmor = false;
	public bool useArmor;
	public bool lowHealthAlert = false;
	public float healthScale = 1;
	public bool watchRight = true;

	public float onDieDestroyTime = 1;

	public HealthChange onHealthChange = new HealthChange();

	public Color BowColor;
	public Color HealthColor;

	public UnityEvent onDie = new UnityEvent();

	private int[] originLayers = new int[] {5};
	private int[] type1Layers = new int[] {8};
	private int[] type2Layers = new int[] {16};

	public bool forceUseVideoReward = true;

	void Awake()
	{
		StickmanArcherCharacter stickmanPrefab = Resources.Load(stickmanName, typeof(StickmanArcherCharacter)) as StickmanArcherCharacter;
		if (stickmanPrefab != null)
		{
			// An existing child, even an inactive one, is reused instead of a new copy; weaponID
			// is only set on a fresh instance.
			StickmanArcherCharacter newStickman = GetComponentInChildren<StickmanArcherCharacter>(true);

			if (newStickman == null)
			{
				newStickman = Instantiate(stickmanPrefab, transform, false);
				// FindIndex gives -1 when no weapon's resourceName matches stickmanName.
				newStickman.weaponID = WeaponPref.weapons.ToList().FindIndex(wp => wp.resourceName.Equals(stickmanName));
			}


			// Assigned before setWatchRight and updateType, which both read stickman.
			stickman = newStickman;
			setWatchRight(watchRight);
			newStickman.transform.localPosition = new Vector3(0, 0, 0);
			newStickman.onDie.AddListener(onStickmanDie);
			newStickman.dieforCoin = dieforCoin;

			updateType(normalType);
			newStickman.gameObject.SetActive(true);

			// Event Subscription
			newStickman.archer.onArrowHit.AddListener((damage, arrow, coll) => {
				onArrowHit.Invoke(damage, arrow, coll);
			});

			newStickman.forceUseVideoReward = forceUseVideoReward;
			newStickman.lowHealthAlert = lowHealthAlert;

			newStickman.health.onHealthChange.AddListener((currentHealth, maximumHealth) => {
				// LastOrDefault passes the default HealthChangeType when no change has been
				// recorded yet.
				onHealthChange.Invoke(currentHealth, maximumHealth, newStickman.healthChanges.LastOrDefault());
			});

			newStickman.archer.StickmanPrefab = stickmanName;

			if (useArmor)
			{
				// A trial armor index is clamped into the armors array; with no trial set
				// (negative index) or useTrialArmor off, the current armor is used.
				ShopArmorList.Armor armor = useTrialArmor && ShopArmorList.getWeaponTrial() >= 0 ?
                ShopArmorList.armors[Mathf.Clamp(ShopArmorList.getWeaponTrial(), 0, ShopArmorList.armors.Length - 1)] :
                ShopArmorList.getCurrentArmor();
				StickmanArcherCharacter armorPrefab = armor.prefab();
				if (armorPrefab != null)
				{
					StickmanArmorUpdate.ClearStickmanArmor(newStickman);
					StickmanArmorUpdate.UpdateStickmanArmor(armorPrefab, newStickman, healthScale);
				}
			}

			// Needs a child named "Top" with an Image under the health object, otherwise Find
			// returns null and this throws.
			newStickman.health.transform.Find("Top").GetComponent<Image>().color = HealthColor;
		}

		onInitialized.Invoke(this);
	}

	public void UpdateWeapon(StickmanArcherCharacter Source)
	{
		StickmanWeaponUpdateFunction.SetWeapon (stickman, Source);
	}

	/// <summary>
	/// Assigning this only stores the flag; the scale flip happens through setWatchRight.
	/// </summary>
	public bool _watchRight {
		get {
			return watchRight;
		}
		set {
			watchRight = value;
		}
	}

	public void updateType(bool normalType)
	{
		this.normalType = normalType;

		Transform[] childs = stickman.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in childs)
		{
			// A child on layer 5 moves to 8 for normal type or 16 otherwise; a child on the other
			// type's layer is moved across, e.g. 16 becomes 8 when normal; layers outside these
			// sets are left alone.
			int typeID = Array.IndexOf(originLayers, child.gameObject.layer);
			if (typeID < 0)
				typeID = Array.IndexOf(normalType ? type2Layers : type1Layers, child.gameObject.layer);
			if (typeID >= 0)
				child.gameObject.layer = normalType ? type1Layers[typeID] : type2Layers[typeID];
		} 

		ObjectSwitchImage[] switchImages = stickman.GetComponentsInChildren<ObjectSwitchImage>();
		foreach (ObjectSwitchImage switchImage in switchImages)
		{
			if (normalType)
				switchImage.type1();
			else
				switchImage.type2();
		}
	}

	public void setWatchRight(bool watchRight)
	{
		this.watchRight = watchRight;
		if (stickman != null) {
			StickmanArcherController controller = stickman.GetComponentInChildren<StickmanArcherController> (true);
			if (controller != null) {
				// Only the sign of x scale changes, so a scale x of 2 becomes -2 when facing left
				// and keeps its size.
				controller.transform.localScale = new Vector3 ((watchRight ? 1 : -1) * Mathf.Abs (controller.transform.localScale.x), controller.transform.localScale.y, controller.transform.localScale.z);
			}
		}
	}

	private void onStickmanDie()
	{
		onDie.Invoke();
		if (!stickman.immortal)
		{
			// A negative onDieDestroyTime keeps the archer object after death.
			if (onDieDestroyTime >= 0)
			{
				Destroy(stickman.archer.gameObject, onDieDestroyTime);
			}

			ObjectBreakout objBreakout = GetComponentInChildren<ObjectBreakout>(true);

			if (objBreakout != null)
				objBreakout.enabled = true;
		}
	}
}
