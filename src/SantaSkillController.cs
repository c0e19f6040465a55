/*
 * Santa's skill deals damage straight to a living rival when OnApplySkill fires. No ray is cast,
 * so nothing between the two can block it.
 */
using UnityEngine;

public class SantaSkillController : MonoBehaviour
{
	private StickmanArcherCharacter _Archer;
	private StickmanArcherCharacter Archer
	{
		get
		{
			if (_Archer == null) _Archer = GetComponentInParent<StickmanArcherCharacter>();
			return _Archer;
		}
	}

	public float damage = 50;
	public float Force = 1000;

	void Start()
    {
		Archer.archer.OnApplySkill.AddListener(ApplySkill);
	}

	public void ApplySkill()
	{
		var Rival = Archer.archer.rival;
		// The push runs from this hero toward the rival's center and is scaled to Force.
		if (Rival != null && Rival.archer.alive)
			Rival.beHit(damage, transform.position, (Rival.transform.TransformPoint(Rival.rectTransform.rect.center) - transform.position).normalized * Force);
	}
}
