/*
 * Gives the cowboy hero a gunshot skill. When the archer's OnApplySkill fires, a shot effect is
 * spawned toward the rival, and a ray along the same line decides what it hits. An archer met
 * first takes the hit, a BoomController is set off and passed through, and colliders the arrow
 * trigger handler accepts are passed through. Anything else stops the shot with no damage. Damage
 * waits for the shot's duration so it lands when the effect arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CowboySkillController : MonoBehaviour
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

	public AnimateShotController ShotPrefab;
	public float damage = 50;
	public float Force = 1000;

	void Start()
    {
		Archer.archer.OnApplySkill.AddListener(ApplySkill);
	}

	public void ApplySkill()
	{
		var Rival = Archer.archer.rival;
		if (Rival != null && Rival.archer.alive)
		{
			var Shot = Instantiate(ShotPrefab);
			Shot.MuzzleParticle.position = transform.position;
			// Stored as a point local to the rival, so the effect keeps aiming at the rival if it
			// moves.
			Shot.DestinationLocalPosition = Rival.rectTransform.rect.center;
			Shot.Destination = Rival.transform;
			
			var Position = transform.position;
			var Destination = Rival.transform.TransformPoint(Rival.rectTransform.rect.center);
			var hits = Physics2D.RaycastAll(Position, Destination - Position);

			var HitArcher = Rival;
			bool GetRealTarget = true;
			for (int i = 0; i < hits.Length; i++)
			{
				var hit = hits[i];
				// Layer 9 colliders and this hero's own body never block the shot.
				if (hit.collider.gameObject.layer == 9 || Archer == hit.collider.GetComponentInParent<StickmanArcherCharacter>())
					continue;
				else
				{
					if (hit.collider.GetComponentInParent<StickmanArcherCharacter>() != null)
					{
						HitArcher = hit.collider.GetComponentInParent<StickmanArcherCharacter>();

						Shot.Destination = hit.collider.transform;
						Shot.DestinationLocalPosition = hit.collider.transform.InverseTransformPoint(hit.point);
						break;
					}
				}
				if (hit.collider.GetComponentInParent<BoomController>() != null)
				{
					hit.collider.GetComponentInParent<BoomController>().OnBoomCollision(null, null);
					continue;
				}
				// A true return from the archer's arrow trigger handler means the collider lets
				// the shot pass.
				if (Archer._OnArrowTriggerEnter(null, hit.collider)) continue;
				GetRealTarget = false;
				Shot.Destination = hit.collider.transform;
				Shot.DestinationLocalPosition = hit.collider.transform.InverseTransformPoint(hit.point);
				break;
			}

			if (GetRealTarget)
			{
				IEnumerator enumerator = SybeViaFunc.delayCoroutine(() =>
				{
					// The push points from the shooter to the struck archer's rect center and is
					// scaled to Force.
					HitArcher.beHit(damage, transform.position, (HitArcher.transform.TransformPoint(HitArcher.rectTransform.rect.center) - transform.position).normalized * Force);
				}, Shot.duration);
				StartCoroutine(enumerator);
			}
		}
	}
}
