/*
 * Toggle for super-arrow power mode. A touch flips the saved flag and lets every power controller
 * and level button re-evaluate. It then compares the power icon before and after: off before and
 * still off means switching on was refused, which is shown as a not-enough-coin notice.
 */
using UnityEngine;

public class ItemPanelPowerButtonController : MonoBehaviour
{
	private ItemPanelController _ItemPanel;
	public ItemPanelController ItemPanel
	{
		get
		{
			if(_ItemPanel == null)
			{
				// Looked up on the parents once, then cached.
				_ItemPanel = GetComponentInParent<ItemPanelController>();
			}
			return _ItemPanel;
		}
	}

	public Transform IconNormal, IconPower;
	public Transform MarkTransform;

	void Start ()
	{

	}

	void Update()
	{
		if (GamePref.isTest && Input.GetKeyDown(KeyCode.W))
		{
			ButtonTouched();
		}
	}

	public void isPowering(bool on)
	{
		if (on)
		{
			IconNormal.gameObject.SetActive(false);
			IconPower.gameObject.SetActive(true);
		}else
		{
			IconNormal.gameObject.SetActive(true);
			IconPower.gameObject.SetActive(false);
		}
	}

	public void ActiveButton(bool active)
	{
	}

	public void ButtonTouched()
	{
		// Read before the flag changes, so the check below can tell whether the refresh turned the
		// power icon on.
		bool wasPowerIconShown = IconPower.gameObject.activeInHierarchy;
		if (PowerButtonPref.IsPower())
		{
			PowerButtonPref.SetPower(false);

		}else
		{
			PowerButtonPref.SetPower(true);
		}
		PlayerPowerController.UpdateStateAll();
		LevelPlayingPowerButton.UpdateStateAll();

		if(!wasPowerIconShown && !IconPower.gameObject.activeInHierarchy)
		{
			//Notice no coin
			ItemPanel.notEnoughCoin();
		}

	}
}
