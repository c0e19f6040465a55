/*
 * Fills one row of the achievement popup for the entry at achievementID: description, coin bonus,
 * progress text and bar, an optional chest, the order number, and whether Claim or Nonclaim shows.
 * UpdateView runs on enable and after claim, and it sets IsClaimable, which the popup reads to
 * choose where to scroll. claim marks the reward picked, then refreshes this row, the parent popup
 * and all achievement buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItemController : MonoBehaviour {
	public int achievementID;
	public Transform ChestTranform;
	public Image ChestImage;

	RectTransform _RectTransform;
	public RectTransform RectTransform{
		get {
			if(_RectTransform == null)
				_RectTransform = GetComponent<RectTransform> ();
			return _RectTransform;
		}
	}
	/// <summary>
	/// Not serialized, so it starts false and is set only by UpdateView.
	/// </summary>
	[System.NonSerialized]
	public bool IsClaimable = false;

	void Awake () 
	{
	}

	public void UpdateView(){
		ArchievementList.ArchievementInfo info = ArchievementList.instance.archievements [achievementID];

		Transform Count = transform.Find("Count");
		transform.Find("Description").GetComponentInChildren<Text>().text = info.script.description();
		transform.Find ("Coin").GetComponentInChildren<Text> ().text = info.script.getBonusCoin ().ToString();

		int value = info.script.pref.getValue ();
		// Daily achievements show the value capped at maximumValue over maximumValue, e.g. value 7
		// with maximum 5 reads 5/5 with a full bar, value 3 reads 3/5 with the bar at 0.6.
		if (info.script.rewardOnceADay) {
			Count.GetComponentInChildren<Text> ().text = "<color=\"#00ffff\">" + Mathf.Min (value, info.script.maximumValue).ToString() + "</color>/" + info.script.maximumValue.ToString();
			Count.Find ("Process/Top").GetComponent<Image>().fillAmount = Mathf.Clamp ((float)value / info.script.maximumValue, 0f, 1f);
		} else {
			// Reward mutiple time
			if (value >= info.script.maximumValue) {
				int rewardIndex = info.script.rewardedCount.getValue ();
				Count.GetComponentInChildren<Text> ().text = "<color=\"#00ffff\">" + (rewardIndex + 1) + "</color>/" + (rewardIndex + 1);
				Count.Find ("Process/Top").GetComponent<Image>().fillAmount = 1f;
			} else {
				int rewardIndex = info.script.rewardedCount.getValue ();
				Count.GetComponentInChildren<Text> ().text = "<color=\"#00ffff\">" + rewardIndex + "</color>/" + (rewardIndex + 1);
				Count.Find ("Process/Top").GetComponent<Image>().fillAmount = 0f;
			}
		}


		// A negative chestID means no chest; this method only ever shows the chest object, never
		// hides it.
		if (info.script.chestID >= 0) {
			ShopChestList.Chest chest = ShopChestList.chests [info.script.chestID];
			ChestImage.sprite = chest.getImage ();
			ChestTranform.gameObject.SetActive (true);
		}

		Transform nonClaimBox = transform.Find ("Nonclaim");
		Transform claimBox = transform.Find ("Claim");

		transform.Find ("Order").GetComponentInChildren<Text> ().text = (info.type + 1).ToString ();
		// A daily achievement already picked today hides the whole row and leaves IsClaimable as
		// it was.
		if (info.script.rewardOnceADay && info.script.isPickedRewardToday ()) {
			gameObject.SetActive (false);
		} else {
			// achievement is full done
			if (value >= info.script.maximumValue) {
				claimBox.gameObject.SetActive (true);
				nonClaimBox.gameObject.SetActive (false);

				IsClaimable = true;
			} else {
				claimBox.gameObject.SetActive (false);
				nonClaimBox.gameObject.SetActive (true);

				IsClaimable = false;
			}
		}
	}

	void OnEnable(){
		UpdateView();
	}

	void OnDisable(){
	}

	public void claim(){
		ArchievementList.ArchievementInfo info = ArchievementList.instance.archievements [achievementID];
		info.script.setPicked ();

		UpdateView();
		GetComponentInParent<ArchievementController> ().UpdateView ();
		AchievementButtonController.UpdateButton ();
	}
}
