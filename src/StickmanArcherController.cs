/*
 * Drives a stickman archer: it poses the bow, fires arrows, switches weapons, runs skills and
 * turns the body into a ragdoll on death. Bowing and pulling clips are held at speed 0 and set to
 * a point by setBow, which bowling calls. shot waits for the shot clip, and then _shot spawns one
 * arrow from each active WeaponGenerator through genNewArrow and reactivates the generators after
 * arrowLoadingTime. Weapon selection fills arrowPosition, and isShootable and _shot both read it.
 * Start caches parentCharacter, the rival lookup sets rival, and most later methods need both.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StickmanArcherController : MonoBehaviour {
	private Animation _anim;
	public float arrowLoadingTime;
	public float destroyDelay;
	[System.NonSerialized]
	public RectTransform rectTransform;
	[NonSerialized]
	public StickmanStartGenerator startGenerator;
	private StickmanArcherCharacter parentCharacter;
	public bool SpecialWeapon;
	public bool SpecialControllableSkill;
	public int weaponID;

	/// <summary>
	/// Looks up the Animation component on first access and caches it.
	/// </summary>
	public Animation anim {
		get {
			if (_anim == null) {
				_anim = GetComponent<Animation> ();
			}
			return _anim;
		}
	}

	[HideInInspector]
	public BowGuideController _guide;
	/// <summary>
	/// Searches children, inactive ones included, and caches the first match. It stays null when
	/// there is none, which is why showGuide and hideGuide check it.
	/// </summary>
	public BowGuideController guide {
		get {
			if (_guide == null) {
				_guide = GetComponentInChildren<BowGuideController> (true);
			}
			return _guide;
		}
	}

	[System.Serializable]
	public class TriggerEvent2D : UnityEvent<GameObject, Collider2D> {
	}

	public TriggerEvent2D onArrowTriggerEnter = new TriggerEvent2D ();
	void Start () {
		startGenerator = GetComponent<StickmanStartGenerator> ();
		rectTransform = GetComponent<RectTransform> ();
		if (startGenerator != null) {
			startGenerator.enableJoints (false);
		}
		// Bowing sits on a higher layer than pulling, and beHit sits above both. Speed 0 keeps
		// both bow clips still so that setBow can move them by normalized time.
		anim [bowingState].layer = 2;
		anim [bowingState].speed = 0;
		anim [pullingState].layer = 1;
		anim [pullingState].speed = 0;
		anim [beHitState].layer = 3;
		anim [idleState].weight = 0.1f;

		// A controllable skill prefab takes precedence. The plain skill controller is added only
		// when a Skill clip exists, because the indexer returns null for a missing state.
		if (SkillStickmanPrefab != null) {
			this.StickmanControllableSkillController = this.gameObject.AddComponent<StickmanControllableSkillController> ();
			this.StickmanControllableSkillController.Archer = this;
		} else if (anim [skillState] != null) {
			SkillController = this.gameObject.AddComponent<StickmanSkillController> ();
			SkillController.Archer = this;
			anim [skillState].layer = 0;
			anim [skillState].speed = 1;
			anim [skillState].weight = 1;
		}

		// With a generator the body stays static until die releases it. Without one, collisions
		// between the body's own hinged parts are ignored.
		if (startGenerator != null) {
			startGenerator.beStatic (true);
		} else {
			FuncHingeJoints.IgnoreColliderAll (transform);
		}
		// parentCharacter must resolve here, because skill checks, weapon swaps and arrow spawning
		// all read it.
		parentCharacter = SybeViaFunc.getParent (transform, typeof(StickmanArcherCharacter)).GetComponent<StickmanArcherCharacter> ();
		UpdateWeapon ();
	}

	[NonSerialized]
	public string idleState = "Idle";
	[NonSerialized]
	public string bowingState = "Bowing";
	[NonSerialized]
	public string pullingState = "Pulling";
	[NonSerialized]
	public string shotState = "Shot";
	[NonSerialized]
	public string beHitState = "beHit";
	[NonSerialized]
	public string walkToWardState = "WalkToWard";
	[NonSerialized]
	public string walkBackWardState = "WalkBackWard";
	[NonSerialized]
	public string walkStopState = "WalkStop";
	[NonSerialized]
	public string skillState = "Skill";

	public Action OnPowerChange = delegate {
	};
	[NonSerialized]
	public List<Collider2D> ignoreList = new List<Collider2D> ();
	[NonSerialized]
	public bool alive = true;
	[NonSerialized]
	public StickmanSkillController SkillController;
	public bool controlArrowLayer = true;
	public float delayShot = 1;
	public float StickmanMass = 1;
	[NonSerialized]
	public string StickmanPrefab;
	[NonSerialized]
	public string SkillStickmanPrefab;
	[NonSerialized]
	public StickmanControllableSkillController StickmanControllableSkillController;

	[NonSerialized]
	public StickmanArcherCharacter rival;
	public UnityEvent OnUseSkill = new UnityEvent ();
	[NonSerialized]
	public bool UsingSkill;
	[NonSerialized]
	public float SkillLoadingTime;
	[NonSerialized]
	public float SkillApplyTime;
	public UnityEvent OnApplySkill = new UnityEvent ();

	#region Skills
	/// <summary>
	/// Keeps the current rival unless forced or the rival has died. Otherwise it takes the first
	/// living character returned on a different layer, or null when there is none.
	/// </summary>
	public void updateRival (bool force) {
		if (force || rival == null || !rival.archer.alive) {
			rival = FindObjectsOfType<StickmanArcherCharacter> ().Where (rivalArcher => rivalArcher.gameObject.layer != gameObject.layer && rivalArcher.archer.alive).FirstOrDefault ();
		}
	}

	public bool IsAbleUseSkill () {
		return !parentCharacter.freeze && anim.IsPlaying (idleState);
	}

	/// <summary>
	/// Fails when a skill is already running, the archer isn't idle, or no rival exists. On success
	/// it faces the rival by setting the x scale sign from UniversalFunc.laydau of the horizontal
	/// offset, keeping the magnitude. It then schedules ApplySkill after SkillApplyTime and a reset
	/// to idle after the skill clip's length.
	/// </summary>
	public bool UseSkill () {
		if (UsingSkill) return false;
		if (anim.IsPlaying (idleState)) {
			updateRival (true);
			if (rival != null) {
				setSpecialWeapon (true);
				transform.localScale = new Vector3 (UniversalFunc.laydau (rival.transform.position.x - transform.position.x) * Mathf.Abs (transform.localScale.x), transform.localScale.y, transform.localScale.z);
				UsingSkill = true;
				anim.Play (skillState);
				// The delayed calls run as coroutines on the generator when one exists, otherwise
				// on this component.
				MonoBehaviour runner = startGenerator != null ? (MonoBehaviour) startGenerator : this;
				runner.StartCoroutine (SybeViaFunc.delayCoroutine (() => {
					ApplySkill ();
				}, SkillApplyTime));
				runner.StartCoroutine (SybeViaFunc.delayCoroutine (() => {
					UsingSkill = false;
					setSpecialWeapon (false);
					idle ();
				}, anim [skillState].length));
				OnUseSkill.Invoke ();
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// Refreshes the rival without forcing, so a rival that died after UseSkill is replaced before
	/// OnApplySkill fires.
	/// </summary>
	private void ApplySkill () {
		updateRival (false);
		OnApplySkill.Invoke ();
	}

	/// <summary>
	/// A special weapon activates register 1. Otherwise the WeaponIdentifier group matching
	/// weaponID is shown.
	/// </summary>
	public void UpdateWeapon () {
		SetSpecialControllableSkill (SpecialControllableSkill);
		if (SpecialWeapon) {
			SetRegisterWeapon (1);
		} else {
			setWeapon (weaponID);
		}
	}
	/// <summary>
	/// Starts false, so SetWeapon only runs when the requested mode differs from the one last
	/// applied.
	/// </summary>
	private bool CurrentSpecialControllableSkill;
	public void SetSpecialControllableSkill (bool IsControllableSkill) {
		if (IsControllableSkill != CurrentSpecialControllableSkill) {
			StickmanWeaponUpdateFunction.SetWeapon (parentCharacter, IsControllableSkill ? Resources.Load<StickmanArcherCharacter> (SkillStickmanPrefab) : Resources.Load<StickmanArcherCharacter> (StickmanPrefab));
			CurrentSpecialControllableSkill = IsControllableSkill;
		}
	}
	public void setSpecialWeapon (bool SpecialWeapon) {
		this.SpecialWeapon = SpecialWeapon;
		UpdateWeapon ();
	}

	/// <summary>
	/// Activates only the WeaponRegister children whose Identity equals id and hides all the
	/// others.
	/// </summary>
	private void SetRegisterWeapon (int id) {
		foreach (WeaponRegister item in transform.GetComponentsInChildren<WeaponRegister> (true)) {
			item.gameObject.SetActive (item.Identity == id);
		}
	}

	/// <summary>
	/// Hides every register weapon, then shows one identifier group. If no identifier matches, it
	/// falls back to the group of the first identifier found. For example, identifiers [3,3,5] with
	/// weaponID 7 show both 3s and hide the 5.
	/// </summary>
	private void setWeapon (int weaponID) {
		SetRegisterWeapon (0);
		var ids = transform.GetComponentsInChildren<WeaponIdentifier> (true);
		if (ids.Length == 0) return;
		var fitID = ids.Where (x => x.identifier == weaponID).ToArray ();
		if (fitID == null || fitID.Length == 0) {
			fitID = ids.Where (x => x.identifier == ids[0].identifier).ToArray ();
		}
		if (fitID == null || fitID.Length == 0) {
			return;
		}
		var otherID = ids.Where (x => x.identifier != fitID[0].identifier).ToArray ();
		foreach (var item in fitID) {
			item.gameObject.SetActive (true);
		}
		foreach (var item in otherID) {
			item.gameObject.SetActive (false);
		}

		// Without the include-inactive flag only active, undestroyed generators are collected. The
		// register path in UpdateWeapon leaves this array as it was.
		arrowPosition = transform.GetComponentsInChildren<WeaponGenerator> ().Where (wp => !wp.Destroyed).ToArray ();
	}
	#endregion
	private void OnArrowTriggerEnter (GameObject arrow, Collider2D coll) {
		onArrowTriggerEnter.Invoke (arrow, coll);
	}

	public UnityEvent onBowPulling = new UnityEvent ();
	public ArrowController.ArrowEvent onArrowHit = new ArrowController.ArrowEvent ();
	/// <summary>
	/// Every spawned arrow reports here. The victim is captured before the event is forwarded, and
	/// afterwards every ColliderCallbackInterface component is removed from the arrow.
	/// </summary>
	private void OnArrowHit (float damage, ArrowController arrow, Collision2D coll) {
		var victim = coll.transform.GetComponentInParent<StickmanArcherCharacter> ();
		if (victim != null) {
			StartCoroutine (healthEnd (victim, victim.health));
		}

		onArrowHit.Invoke (damage, arrow, coll);
		foreach (var item in arrow.GetComponents<ColliderCallbackInterface> ()) {
			Destroy (item);
		}
	}

	IEnumerator healthEnd (StickmanArcherCharacter enemyArcher, HealthController enemyHealth) {
		yield return new WaitForEndOfFrame ();
		if (enemyHealth.currentHealth <= 0) {
		}
	}

	public void beHit () {
		anim.Play (beHitState);
	}

	/// <summary>
	/// Does nothing after death. The first call starts both bow clips and stops idle. A negative
	/// argument leaves that clip where it is; other values are clamped, so 1.3 becomes 1. Sample
	/// applies the pose at once, because the clips don't advance on their own.
	/// </summary>
	public void setBow (float bowing, float pulling) {
		if (!alive) {
			return;
		}
		if (!anim.IsPlaying (pullingState)) {
			anim.Play (pullingState);
			anim.Play (bowingState);
			anim.Stop (idleState);
		}
		if (bowing >= 0) {
			anim [bowingState].normalizedTime = Mathf.Max (0, Mathf.Min (1, bowing));
		}
		if (pulling >= 0) {
			anim [pullingState].normalizedTime = Mathf.Max (0, Mathf.Min (1, pulling));
		}

		anim.Sample ();
	}

	public void showGuide (Vector2 v, Vector2 a, Color color) {
		var _guide = guide;
		if (_guide == null) return;
		_guide.preview (v, a, color);

	}

	public void hideGuide () {
		var _guide = guide;
		if (_guide == null) return;
		_guide.hide ();
	}

	/// <summary>
	/// Rewinds idle to its start and samples it, so the pose snaps back immediately.
	/// </summary>
	public void idle () {
		anim.Stop (bowingState);
		anim.Stop (pullingState);
		anim [idleState].time = 0;
		anim.Play (idleState);
		anim.Sample ();
	}

	public void shotAnim () {
		anim.Stop (bowingState);
		anim.Stop (pullingState);
		anim.Play (shotState);
		// Idle begins only after the shot clip finishes.
		anim.PlayQueued (idleState, QueueMode.CompleteOthers);
	}

	/// <summary>
	/// die passes 0.02 seconds so the Animation is disabled just after the first idle frame is
	/// applied.
	/// </summary>
	public IEnumerator stopAnimation (bool stop, float time) {
		yield return new WaitForSeconds (time);
		anim.enabled = !stop;
	}

    public void walkToWard()
    {
		anim.Play(walkToWardState);
    }

    public void walkBackWard()
    {
		anim.Play(walkBackWardState); 
    }

    public void walkStop()
    {
		anim.Play(walkStopState);
    }

	/// <summary>
	/// Runs once, guarded by alive. Generator-built bodies lose their aspect fitters and layout
	/// anchoring, then get their bodies and joints released. Other bodies get joints copied from a
	/// Resources prefab using StickmanMass.
	/// </summary>
	public void die (Collider2D beHitColl, Vector2 contactForce) {
		if (!alive) {
			return;
		}
		PhysicsMaterial2D mtr = (PhysicsMaterial2D) Resources.Load ("Stickman", typeof (PhysicsMaterial2D));
		foreach (var item in transform.GetComponentsInChildren<Collider2D> (true)) {
			item.sharedMaterial = mtr;
		}
		if (startGenerator != null) {
			foreach (var item in startGenerator.GetComponentsInChildren<AspectRatioFitter> (true)) {
				Destroy (item);
			}
			// Each rect's world position and size are read before the anchors move and then
			// reapplied, so re-anchoring doesn't shift or resize parts.
			foreach (var item in startGenerator.GetComponentsInChildren<RectTransform> (true)) {
				var pos = item.position;
				var size = item.rect.size;
				item.anchorMin = new Vector2 (0.5f, 0.5f);
				item.anchorMax = new Vector2 (0.5f, 0.5f);
				item.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, size.x);
				item.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, size.y);
				item.position = pos;
			}
			startGenerator.beStatic (false);
			startGenerator.enableJoints (true);
			startGenerator.resetHingeJoint2D ();
			foreach (var item in startGenerator.GetComponentsInChildren<FixedJoint2D> (true)) {
				item.autoConfigureConnectedAnchor = false;
			}
			FuncHingeJoints.RigibodyApart (transform);
		} else {
			var prefabTransform = Resources.Load ("JointedStickman", typeof (Transform)) as Transform;
			FuncHingeJoints.addJointsContent (prefabTransform, transform, StickmanMass, true);
			FuncHingeJoints.RigibodyApart (transform);
		}

		alive = false;
		anim.Play (idleState);
		// Frozen idle at time 0 gives the ragdoll a fixed starting pose before stopAnimation
		// disables the Animation.
		anim [idleState].speed = 0;
		anim [idleState].normalizedTime = 0;
		StartCoroutine (stopAnimation (true, 0.02f));
		StickmanDieAnimation dieAnimation = GetComponent<StickmanDieAnimation> ();
		// A StickmanDieAnimation handles the reaction when present. Otherwise the contact force is
		// applied as an impulse to the hit collider's rigidbody, if it has one.
		if (dieAnimation != null) {
			dieAnimation.Animate (beHitColl, contactForce);
		} else if (beHitColl != null && beHitColl.attachedRigidbody) {
			beHitColl.attachedRigidbody.AddForce (contactForce, ForceMode2D.Impulse);
		}
		float minX = 20;
		float maxX = 50;
		float minY = 20;
		float maxY = 30;
		float forceX = UnityEngine.Random.Range (minX, maxX);
		float forceY = UnityEngine.Random.Range (minY, maxY);
		float randX = UnityEngine.Random.Range (-45f, 60f);
		float randY = UnityEngine.Random.Range (135f, 45f);
		if (contactForce.x < 90) {
			randX = 180 - randX;
			randY = 180 - randY;
		}
		// Moves the body under its ancestor Canvas. A negative destroyDelay keeps the body in the
		// scene.
		transform.SetParent (SybeViaFunc.getParent (transform, typeof (Canvas)));
		if (destroyDelay >= 0) {
			Destroy (gameObject, destroyDelay);
		}
	}

	private int randomSign () {
		// Even draws give 1 and odd draws give -1.
		return UnityEngine.Random.Range (0, 100) % 2 == 0 ? 1 : -1;
	}

	/// <summary>
	/// Empty until setWeapon fills it, so no arrow can be fired before then.
	/// </summary>
	WeaponGenerator[] arrowPosition = new WeaponGenerator[0];
	public Action onShotArrow = delegate {
	};
	/// <summary>
	/// A negative force or no loaded generator returns the archer to idle. Otherwise the launch
	/// waits for the shot clip length times delayShot, so a 0.5 s clip with delayShot 2 waits 1 s.
	/// </summary>
	public void shot (float arrowForce, float angle, Vector3 destPos) {
		if (!alive) {
			return;
		}
		if (arrowForce >= 0 && isShootable ()) {
			StartCoroutine (_shot (arrowForce, angle, destPos, anim [shotState].length * delayShot));
			shotAnim ();
		} else {
			idle ();
		}
	}

	/// <summary>
	/// These hold the last values passed to bowling, and the parameterless overload reuses them.
	/// </summary>
	private float normalizedArrowForce;
	private float normalizedAngle;

	public void bowling () {
		bowling (normalizedArrowForce, normalizedAngle);
	}

	/// <summary>
	/// Note the swap: the angle drives the bowing clip and the force drives the pulling clip.
	/// </summary>
	public void bowling (float normalizedArrowForce, float normalizedAngle) {
		if (!alive) {
			return;
		}
		onBowPulling.Invoke ();
		setBow (normalizedAngle, normalizedArrowForce);
		this.normalizedArrowForce = normalizedArrowForce;
		this.normalizedAngle = normalizedAngle;
	}

	/// <summary>
	/// Blocks a second _shot while one is pending. It is cleared once an active generator has
	/// fired.
	/// </summary>
	bool inShooting = false;
	/// <summary>
	/// Each active generator is hidden, which marks it unloaded for isShootable, and fires one
	/// arrow at angle plus its offset. Each one also starts its own reload timer.
	/// </summary>
	private IEnumerator _shot (float speed, float angle, Vector3 dest, float delay) {
		if (inShooting) {
			yield break;
		}
		inShooting = true;
		yield return new WaitForSeconds (delay);
		foreach (WeaponGenerator item in arrowPosition) {
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive (false);
				var curOffset = item.angleOffset;
				RectTransform newArrow = genNewArrow (item.arrowPrefab, GetComponentInParent<Canvas> ().transform, item.rectTransform, angle + curOffset);
				if (controlArrowLayer) {
					// Arrows take ArrowA or ArrowB depending on whether the owning archer is on
					// the StickmanA layer.
					if (parentCharacter.archer.gameObject.layer == LayerMask.NameToLayer ("StickmanA")) {
						foreach (Transform transform in newArrow.GetComponentsInChildren<Transform> ()) {
							transform.gameObject.layer = LayerMask.NameToLayer ("ArrowA");
						}
					} else {
						foreach (Transform transform in newArrow.GetComponentsInChildren<Transform> ()) {
							transform.gameObject.layer = LayerMask.NameToLayer ("ArrowB");
						}
					}
				}

				ArrowController arrowController = newArrow.GetComponent<ArrowController> ();
				float speedToDestination = arrowController.angleToSpeedToDestination (angle, dest);
				// A NaN speed to the destination falls back to the speed the caller passed in.
				arrowController.shot (float.IsNaN (speedToDestination) ? speed : speedToDestination);
				StartCoroutine (reloadArrow (arrowLoadingTime));
				// This is added alongside the OnArrowHit listener that genNewArrow registers, so
				// both run on a hit.
				arrowController.onHit.AddListener (arrowHit);
				inShooting = false;
			}
		}
		OnArrowShoot.Invoke ();
		onShotArrow.Invoke ();
	}

	public UnityEvent OnArrowShoot = new UnityEvent ();
	/// <summary>
	/// Reactivates every generator in arrowPosition, not only those that fired.
	/// </summary>
	private IEnumerator reloadArrow (float time) {
		yield return new WaitForSeconds (time);
		foreach (WeaponGenerator item in arrowPosition) {
			item.gameObject.SetActive (true);
		}
	}

	private RectTransform genNewArrow (RectTransform prefab, Transform parent, RectTransform point, float angle) {
		RectTransform newArrow = Instantiate (prefab, parent, false);
		ArrowController arrowController = newArrow.GetComponent<ArrowController> ();
		// Applies the character's damage scale to the spawned instance's damage.
		arrowController.damage *= parentCharacter.ScaleDamage;
		arrowController.onHit.AddListener (OnArrowHit);
		// A mirrored archer flips the arrow's x scale and turns it by 180 degrees, so an angle of
		// 30 becomes -150.
		if (transform.lossyScale.x < 0) {
			newArrow.localScale = new Vector3 (-UniversalFunc.laydau (newArrow.parent.lossyScale.x) * newArrow.localScale.x, newArrow.localScale.y, newArrow.localScale.z);
			newArrow.rotation = Quaternion.Euler (0, 0, (angle - 180));
		} else {
			newArrow.rotation = Quaternion.Euler (0, 0, (angle));
		}

		// Aligns the arrow's rect center with the spawn point's rect center in world space.
		newArrow.position = point.TransformPoint (point.rect.center) - newArrow.TransformVector (newArrow.rect.center);

		newArrow.gameObject.AddComponent<TriggerEnterExitCallback2D> ().onTriggerEnter.AddListener (OnArrowTriggerEnter);

		// The arrow skips collisions with every collider in ignoreList and with the owner's
		// shield.
		var arrowColliders = newArrow.GetComponentsInChildren<Collider2D> (true);
		foreach (var item in ignoreList) {
			foreach (var theArrowCollider in arrowColliders) {
				Physics2D.IgnoreCollision (theArrowCollider, item);
			}
		}

		if (parentCharacter != null && parentCharacter.GetComponentInChildren<ShieldController> () != null) {
			var shieldCollider = parentCharacter.GetComponentInChildren<ShieldController> ().GetComponent<Collider2D> ();
			foreach (var theArrowCollider in arrowColliders) {
				Physics2D.IgnoreCollision (theArrowCollider, shieldCollider);
			}
		}
		foreach (var item in newArrow.GetComponentsInChildren<TrailRenderer> (true)) {
			// Clears trail points so the trail starts from the spawn pose.
			item.Clear ();
		}
		return newArrow;
	}

	/// <summary>
	/// Hits with no CharacterDamageReceiver ancestor are ignored. Otherwise the arrow's destruction
	/// is stopped and the receiver takes the damage.
	/// </summary>
	public void arrowHit (float _damage, ArrowController arrow, Collision2D coll) {

		var receiverTransform = SybeViaFunc.getParent (coll.collider.transform, typeof (CharacterDamageReceiver));
		var receiver = receiverTransform.GetComponent<CharacterDamageReceiver> ();
		if (receiver == null) {
			return;
		}
		arrow.stopDestroy ();
		receiver.beHit (_damage, coll);
	}

	/// <summary>
	/// Returns false during a skill. Otherwise it returns true when any generator is active, and
	/// generators stay inactive from firing until reload.
	/// </summary>
	public bool	isShootable () {
		if (UsingSkill) {
			return false;
		}
		foreach (WeaponGenerator item in arrowPosition) {
			if (item.gameObject.activeSelf) {
				return true;
			}
		}
		return false;
	}
}
