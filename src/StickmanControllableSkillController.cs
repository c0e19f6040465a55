/*
 * Arms the archer's special weapon after max(SkillLoadingTime, 1) seconds, so a 0.4 loading time
 * waits 1 second. The next arrow shot while armed disarms it, raises OnApplySkill and starts the
 * wait again. Once the archer dies, this component removes itself.
 */
using UnityEngine;

public class StickmanControllableSkillController : MonoBehaviour
{
	public StickmanArcherController Archer;

	void Start()
	{
		Archer.OnArrowShoot.AddListener(OnArcherArrowShot);
		StartCoroutine(SybeViaFunc.delayCoroutine(() =>
		{
			UseSpecialWeapon();
		}, Mathf.Max(Archer.SkillLoadingTime, 1)));
	}

	void OnArcherArrowShot()
	{
		if (!IsSkillable())
		{
			return;
		}

		if (Archer.SpecialControllableSkill)
        {
			Archer.SpecialControllableSkill = false;
			Archer.UpdateWeapon();
			Archer.OnApplySkill.Invoke();
			StartCoroutine(SybeViaFunc.delayCoroutine(() =>
			{
				UseSpecialWeapon();
			}, Mathf.Max(Archer.SkillLoadingTime, 1)));
		}
	}

	void UseSpecialWeapon()
	{
		if (!IsSkillable())
		{
			return;
		}
		Archer.SpecialControllableSkill = true;
		Archer.UpdateWeapon();
		Archer.OnUseSkill.Invoke();
	}

	bool IsSkillable()
	{
        if (Archer.alive)
			return true;
		Destroy(this);
		return false;
	}
}
