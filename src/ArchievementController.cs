/*
 * Runs the achievement popup. Awake clones a template row once per achievement, and each enable
 * hides banner ads unless ads are removed, refreshes the rows, then waits for Content to reach
 * full scale before tweening the scroll view to the first claimable row. For each achievement type
 * only the first row not picked today is shown. showAchievementPopup reuses any popup found under
 * a canvas or else loads one from Resources onto the highest-sorted canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class ArchievementController : MonoBehaviour {
	Animator _anim;
	Animator anim{
		get {
			if(_anim == null)
				_anim = GetComponent<Animator>();
			return _anim;
		}
	}

	AchievementItemController[] achievements;

	public ScrollRect ScrollRect;
	public AnimationCurve ScrollCurve;

	void Awake()
	{
		// The template is turned off first so the clones start inactive; each clone gets its
		// achievementID before it is activated, so the UpdateView run by its OnEnable reads the
		// right entry.
		AchievementItemController itemController = transform.GetComponentInChildren<AchievementItemController>(true);
		itemController.gameObject.SetActive (false);

		achievements = new AchievementItemController[ArchievementList.instance.archievements.Length];
		for (int i = 0; i < ArchievementList.instance.archievements.Length; i++) {
			achievements [i] = Instantiate (itemController, itemController.transform.parent, false);
			achievements [i].achievementID = i;
			achievements [i].gameObject.SetActive (true);
		}

		Destroy (itemController.gameObject);
	}

	public void UpdateView(){
		// Iterates per achievement, so a type is handled once for each of its entries with the
		// same result; a type whose rows are all picked today is left untouched.
		for (int i = 0; i < achievements.Length; i++) 
		{
			// get all achievement with this type
			AchievementItemController[] items = achievements.Where(achievement => ArchievementList.instance.archievements [achievement.achievementID].type == ArchievementList.instance.archievements [i].type).ToArray();


			// display the first achievement not yet rewarded today
			AchievementItemController[] notDoneItem = items.Where (achievement => {
				return !ArchievementList.instance.archievements [achievement.achievementID].script.isPickedRewardToday();
			}).ToArray ();

			if (notDoneItem.Length > 0) {
				notDoneItem [0].gameObject.SetActive (true);
				notDoneItem [0].UpdateView ();

				for (int j = 1; j < notDoneItem.Length; j++) {
					notDoneItem [j].gameObject.SetActive (false);
				}
			}
		}
	}

	public void ApplyScrollRect(){
		ScrollRect.enabled = true;

		// GetComponentsInChildren skips inactive rows by default, so the target is the first
		// visible claimable row in hierarchy order.
		AchievementItemController targetItem = GetComponentsInChildren<AchievementItemController> ().Where (item => item.IsClaimable).FirstOrDefault();
		if (targetItem != null){
			// Removes earlier scroll tweens so two of them do not drive the position at once.
			TweenAction[] tempPositionActions = GetComponents<TweenAction> ();
			foreach (TweenAction tempAction in tempPositionActions)
				Destroy (tempAction);

			// Top and bottom are the content's world edges inset by half a row, which maps a row
			// centre to 0..1; e.g. bottom 100, top 500 and centre 200 give 0.25.
			float height = targetItem.RectTransform.TransformVector (targetItem.RectTransform.rect.size).y;
			float top = ScrollRect.content.TransformPoint (ScrollRect.content.rect.max).y - height/2;
			float bottom = ScrollRect.content.TransformPoint (ScrollRect.content.rect.min).y + height/2;

			float value = targetItem.RectTransform.TransformPoint (targetItem.RectTransform.rect.center).y;

			float fromPosition = ScrollRect.verticalNormalizedPosition;
			float toPosition = Mathf.Clamp((value - bottom) / (top - bottom), 0f, 1f);

			TweenAction action = TweenAction.addTweenAction(gameObject, (float t) => {
				ScrollRect.verticalNormalizedPosition = Mathf.Lerp(fromPosition, toPosition, t);
			}, new Vector2(0f, 1f), 1f, ScrollCurve).ignoreTimeScale(true);
			action.clampDeltaTime = 0.03f;
		}
	}

	void OnEnable(){
		if (!RemoveAdsPref.IsAdRemoved ()) {
			GlobalFunction.showAds (false);
		}
		UpdateView();

		// Drops a scroll wait left over from an earlier enable.
		StopAllCoroutines ();
		StartCoroutine (ApplyScrollRectCoroutine ());
	}

	IEnumerator ApplyScrollRectCoroutine(){
		Transform Content = this.transform.Find ("Content");
		// Checks for full scale three times with end-of-frame waits between, so positions are read
		// only after layout settles.
		yield return new WaitUntil (() => {
			return Content.localScale.x >= 1f;
		});
		yield return new WaitForEndOfFrame ();
		yield return new WaitUntil (() => {
			return Content.localScale.x >= 1f;
		});
		yield return new WaitForEndOfFrame ();
		yield return new WaitUntil (() => {
			return Content.localScale.x >= 1f;
		});
		yield return new WaitForEndOfFrame ();

		ApplyScrollRect ();
	}

	void OnDisable(){
		if (!RemoveAdsPref.IsAdRemoved ()) {
			GlobalFunction.showAds (true);
		}
	}


	public void show(){
		gameObject.SetActive (true);
		anim.SetBool ("show", true);
	}
	public void hide(){
		anim.SetBool ("show", false);
	}
	public void deactive(){
		gameObject.SetActive (false);
	}

	public static ArchievementController showAchievementPopup(){
		ArchievementController popup = getAvailableAchievementPopup ();
		if(popup == null){
			ArchievementController ArchievementControllerPrefabs = Resources.Load<ArchievementController>("Achievement");

			Canvas[] canvass = FindObjectsOfType<Canvas> ();
			Canvas targetCanvas = canvass.OrderBy (canvas => canvas.sortingOrder).LastOrDefault ();
			popup = Instantiate(ArchievementControllerPrefabs, targetCanvas.transform, false);
		}
		popup.transform.SetAsLastSibling ();
		popup.show ();

		return popup;
	}

	/// <summary>
	/// Returns the first popup under any canvas, active or not, or null when there is none.
	/// </summary>
	static ArchievementController getAvailableAchievementPopup(){
		Canvas[] canvass = FindObjectsOfType<Canvas> ();
		foreach (var canvas in canvass) {
			ArchievementController[] popups = canvas.GetComponentsInChildren<ArchievementController> (true);
			foreach (var popup in popups) {
				return popup;
			}
		}

		return null;
	}
}
