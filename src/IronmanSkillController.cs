/*
 * Gives the Ironman hero a laser skill. On OnApplySkill it spawns a beam and runs a 0.23-second
 * tween. Every tween step recasts a ray from the hero to the rival's center and stretches the beam
 * to the first thing that blocks it. The first archer struck takes damage once. BoomControllers
 * are set off and passed through, and so are colliders the arrow trigger handler accepts.
 */
using UnityEngine;

public class IronmanSkillController : MonoBehaviour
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

	public LazerController LazerPrefab;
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
			var Lazer = Instantiate(LazerPrefab);
			// Both ends are parked at (0, 1000) until the first tween step sets the real ones.
			Lazer.LazerStart.position = new Vector3(0, 1000);
			Lazer.LazerEnd.position = new Vector3(0, 1000);
			Lazer.gameObject.SetActive(true);

			StickmanArcherCharacter LazerAppliedArcher = null; // Check to first Target 
			// Declared before it is assigned so that the step lambda can destroy its own tween.
			TweenAction tween = null;
			tween = TweenAction.addTweenAction(Lazer.gameObject, (float value) =>
			{
				var Position = transform.position;
				var Destination = Rival.transform.TransformPoint(Rival.rectTransform.rect.center);
				var hits = Physics2D.RaycastAll(Position, Destination - Position);
				for (int i = 0; i < hits.Length; i++)
				{
					var hit = hits[i];
					if (hit.collider.gameObject.layer == 9 || Archer == hit.collider.GetComponentInParent<StickmanArcherCharacter>())
						continue;
					else
					{
						if (hit.collider.GetComponentInParent<StickmanArcherCharacter>() != null)
						{
							var HitArcher = hit.collider.GetComponentInParent<StickmanArcherCharacter>();
							// If a different archer now blocks the beam than the one already
							// damaged, the beam and its tween are removed.
							if (LazerAppliedArcher != null && LazerAppliedArcher != HitArcher)
							{
								Destroy(Lazer.gameObject);
								Destroy(tween);
								continue;
							}
							else
							{
								// Damage is dealt only on the first step that reaches an archer.
								// Later steps only keep the beam on that archer.
								if (LazerAppliedArcher == null)
									HitArcher.beHit(damage, transform.position, (HitArcher.transform.TransformPoint(HitArcher.rectTransform.rect.center) - transform.position).normalized * Force);
								LazerAppliedArcher = HitArcher;
								Destination = hit.point;
								break;
							}
						}
						if (hit.collider.GetComponentInParent<BoomController>() != null)
						{
							hit.collider.GetComponentInParent<BoomController>().OnBoomCollision(null, null);
							continue;
						}
						if (Archer._OnArrowTriggerEnter(null, hit.collider)) continue;
						Destination = hit.point;
						break;
					}
				}

				Lazer.LazerStart.position = Position;
				Lazer.LazerEnd.position = Destination;
			}, new Vector2(0, 1), 0.23F);
			// Running step 0 at once places the beam and applies any hit in the same frame.
			tween.action(0);

			tween.onFinish = () =>
			{
				Destroy(Lazer.gameObject);
			};
		}
	}
}
