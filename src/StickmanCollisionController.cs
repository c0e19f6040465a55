/*
 * Turns hard impacts on this stickman into blood effects. Each collision gets a damage estimate
 * from relative velocity, a mass factor and the other object's sharpness. Estimates below
 * minimumDamage are dropped. Stronger hits spawn a blood prefab under the Canvas at the first
 * contact point, with a stronger particle rate.
 */
using System.Linq;
using UnityEngine;

public class StickmanCollisionController : MonoBehaviour {
	RectTransform blood;
	public float minimumDamage = 200;
	public float maximumDamage = 800;
	public float maximumRateOverTime = 2;
	public float duration = 0.5f;
	void Awake () {
		blood = Resources.Load ("Blood2", typeof (RectTransform)) as RectTransform;
	}

	// Update is called once per frame
	void Update () {

	}
	void OnCollisionEnter2D (Collision2D collision) {
		ColliderShapness col = collision.gameObject.GetComponent<ColliderShapness> ();
		float sharpness = col == null ? 1 : col.sharpness;
		float mass1 = collision.collider.attachedRigidbody == null ? 1 : collision.collider.attachedRigidbody.mass;
		float mass2 = collision.otherCollider.attachedRigidbody == null ? 1 : collision.otherCollider.attachedRigidbody.mass;
		// collider is the other body and otherCollider is this one. Other mass 2 against own mass
		// 1 gives 1.5; own mass 2 against other mass 1 gives 0.5.
		float massFactor = mass2 < mass1 ? 2 - mass2 / mass1 : (mass1 / mass2);
		float damage = SybeViaFunc.collisionVelocity (collision).magnitude * massFactor * sharpness;
		if (damage < minimumDamage) {
			return;
		}
		// Damage 500 with the defaults gives a rate of 0.5, so rateOverTimeScale becomes 1.5. The
		// rate is capped at 1.
		float rate = Mathf.Min ((damage - minimumDamage) / (maximumDamage - minimumDamage), 1);
		Vector2 point = collision.contacts[0].point;
		Vector2 normal = -collision.contacts[0].normal;
		float colAngle = UniversalFunc.vector2ToAngle (-SybeViaFunc.collisionVelocity (collision));
		float angle = UniversalFunc.vector2ToAngle (normal);
		RectTransform bloodRect = Instantiate<RectTransform>(blood, SybeViaFunc.getParent (transform, typeof(Canvas)), false);
		bloodRect.position = point;
		bloodRect.rotation = Quaternion.identity;
		BloodController bloodCtrl = bloodRect.GetComponent<BloodController>();
		// The spray angle is the average of the contact normal angle and the reversed impact
		// direction.
		bloodCtrl.angle = (angle + colAngle) / 2;
		bloodCtrl.duration = duration;
		bloodCtrl.rateOverTimeScale = Mathf.Lerp(1, maximumRateOverTime, rate);
	}
}
