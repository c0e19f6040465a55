/*
 * Runs one archer character's health, hits, pickups and death. Awake loads effect prefabs from
 * Resources, finds the HealthController and the child StickmanArcherController, and wires up three
 * links: arrow triggers go to item pickup, a damage receiver forwards hits to beHit, and the
 * health controller's death event calls die. Each hit appends its kind to healthChanges and stores
 * lastImpactInfo before health is lowered, so die can later push the body away from where it was
 * struck. Shields, freezes, heals and free powers either apply at once or go through the item
 * panel, depending on forceUseItem.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class StickmanArcherCharacter : MonoBehaviour {

    [System.NonSerialized]
    public int weaponID;
    /// <summary>
    /// Seconds die waits before destroying the whole object; a negative value keeps the object in
    /// the scene.
    /// </summary>
    public float destroyDelay;
    /// <summary>
    /// Collider names that double collision damage and mark a headshot; the collider, its parent
    /// and its grandparent are all checked.
    /// </summary>
    public string[] x2DamageName;
    public HealthController health;
    Transform healthUpAnimation;
    RectTransform _rectTransform;
    StickmanArcherController _archer;
    /// <summary>
    /// These prefabs are loaded from Resources in Awake and instantiated as children when a buff
    /// applies.
    /// </summary>
    FreezeElement freezePrefab;
    ShieldController shieldPrefab;
    CoinTakeController coinTakePrefab;
    /// <summary>
    /// When immortal is set, die still raises onDie but sets the archer back to alive and keeps the
    /// object.
    /// </summary>
    public bool immortal = false, dieforCoin = false;
    public float automaticStickmanStartBowing;
    /// <summary>
    /// Backing field of freeze; the property setter also toggles the archer's animator.
    /// </summary>
    bool _freeze;
    [System.NonSerialized]
    public bool headshot = false;
    RectTransform blood;
    Transform headShotPrefab;
    public AudioClip beHitSound, dieSound;
    AudioSource audioSource;
    /// <summary>
    /// This class stores the information on the last bullet that impacted the character. It is mostly used for animations when the character dies.
    /// </summary>
    public class LastImpactInfo {
        public Rigidbody2D Rigidbody;
        public Collider2D Collider;
        public Vector2 ContactPoint;
        /// <summary>
        /// Hit direction: the raw collision vector for raycast hits, or the negated collision
        /// velocity for physics collisions; die scales it into the death push.
        /// </summary>
        public Vector2 Force;
    }
    /// <summary>
    /// Kinds of health change appended to healthChanges in the order they happen.
    /// </summary>
    public enum HealthChangeType {
        damage,
        headshot,
        boom,
        buffHealth
    }
    [System.NonSerialized]
    public List<HealthChangeType> healthChanges = new List<HealthChangeType>();
    public bool lowHealthAlert;
    /// <summary>
    /// Overwritten on each hit and set to null when the hit can't be located on this character; die
    /// uses it to choose the death force.
    /// </summary>
    public LastImpactInfo lastImpactInfo;
    [System.NonSerialized]
    public bool lastHitHeadshot;
    [System.NonSerialized]
    public UnityEvent onDie = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onFreeze = new UnityEvent();
    [System.NonSerialized]
    public UnityEvent onUnfreeze = new UnityEvent();
    /// <summary>
    /// Here we are forcing the player to take the item when he touches it (true = obligatory, false = optional
    /// </summary>
    bool forceUseItem = true;
    /// <summary>
    /// Se true if you are forcing the player to see the ad when he touches a VideoReward element (true = obligatory, false = optional
    /// </summary>
    public bool forceUseVideoReward = true;
    /// <summary>
    /// Multiply factor applied to effect damage
    /// </summary>
    [System.NonSerialized]
    public float ScaleDamage = 1f;

    /// <summary>
    /// Loads effect prefabs, looks up the Health child when none was assigned in the inspector, and
    /// subscribes to the archer's events so that arrow triggers, damage and death reach this class.
    /// </summary>
    private void Awake() {
        // Each character gets its own AudioSource, so hit and death one-shots play from this
        // object.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1f;
        coinTakePrefab = (Resources.Load("CoinTake", typeof(Transform)) as Transform).GetComponent<CoinTakeController>();
        freezePrefab = (Resources.Load("freeze", typeof(Transform)) as Transform).GetComponent<FreezeElement>();
        shieldPrefab = (Resources.Load("shield", typeof(Transform)) as Transform).GetComponent<ShieldController>();
        // transform.Find only searches direct children named Health.
        if (health == null) health = transform.Find("Health").GetComponent<HealthController>();
        blood = Resources.Load("Blood", typeof(RectTransform)) as RectTransform;
        headShotPrefab = Resources.Load("HeadshotTip", typeof(Transform)) as Transform;
        healthUpAnimation = Resources.Load("HealthUpAnimation", typeof(Transform)) as Transform;
        if (archer == null) Debug.LogError("You must add the element Archer in " + name + " object!");
        archer.onArrowTriggerEnter.AddListener(OnArrowTriggerEnter);
        // The lambda picks the parameterless die overload, which derives the force from
        // lastImpactInfo.
        health.onDie.AddListener(() => { die(); });
        // The damage receiver lives on the archer object and forwards its onBeHit event to beHit.
        archer.gameObject.AddComponent<CharacterDamageReceiver>().onBeHit.AddListener(beHit);
    }

    /// <summary>
    /// RectTransform of gameobject
    /// </summary>
    public RectTransform rectTransform {
        get {
            // Cached on first access so GetComponent runs once.
            if (_rectTransform == null) _rectTransform = GetComponent<RectTransform>();
            return _rectTransform;
        }
    }

    public StickmanArcherController archer {
        get {
            // Passing true also finds an archer child that is currently inactive.
            if (_archer == null) _archer = GetComponentInChildren<StickmanArcherController>(true);
            return _archer;
        }
    }

    public bool freeze {
        get {
            return _freeze;
        }
        set {
            // The animator is disabled while frozen. The events fire before _freeze changes, so
            // listeners that read freeze still see the old value.
            archer.anim.enabled = !value;
            if (value)
                onFreeze.Invoke();
            else
                onUnfreeze.Invoke();
            _freeze = value;
        }
    }

    void Start() {
        if (beHitSound == null) {
            beHitSound = Resources.Load("behit", typeof(AudioClip)) as AudioClip;
        }
        if (dieSound == null) {
            dieSound = Resources.Load("die", typeof(AudioClip)) as AudioClip;
        }
        // Unfreezing returns the archer to its idle state.
        onUnfreeze.AddListener(archer.idle);
        // Turning off raycastTarget on every child Image keeps the character from blocking UI
        // pointer input.
        foreach (var item in GetComponentsInChildren<UnityEngine.UI.Image>()) {
            item.raycastTarget = false;
        }
        health.lowHealthAlert = lowHealthAlert;
    }

    void OnArrowTriggerEnter(GameObject arrow, Collider2D coll) {
        // The result is discarded; _OnArrowTriggerEnter returns whether the collider was consumed.
        _OnArrowTriggerEnter(arrow, coll);
    }

    /// <summary>
    /// Returns true for a health item, a video reward or a recognised gameplay item, and false for
    /// anything else.
    /// </summary>
    public bool _OnArrowTriggerEnter(GameObject arrow, Collider2D coll) {
        if (coll.GetComponent<HealthItemController>()) {
            HealthItemController healthItem = coll.GetComponent<HealthItemController>();
            // Returns true even if setOwner refuses the item, so the arrow still counts it as
            // handled; a successful claim heals by maximumHealth, which addHealth applies only
            // below full health.
            if (healthItem.setOwner(gameObject))
                addHealth(health.maximumHealth);
            return true;
        } else {
            // Found on every call, but only used on the optional-item path below.
            ItemPanelController itemPanel = FindObjectOfType<ItemPanelController>();
            string name = coll.transform.name.ToLower();
            // Delay handed to the item panel's take methods.
            float time = .7f;
            // Any collider whose lower-cased name contains video is a video reward; this check
            // runs before the gameplay item types.
            if (name.Contains("video")) {
                if (forceUseVideoReward) {
                    // The int Random.Range excludes its upper bound, so rand is 0 to 3 and each
                    // reward has a one-in-four chance: 0 shield, 1 +100 health, 2 freeze enemies,
                    // 3 free power.
                    int rand = Random.Range(0, 4);
                    if (rand == 0) {
                        addShield(true);
                    } else if (rand == 1) {
                        addHealth(100);
                    } else if (rand == 2) {
                        freezeEnemy(true);
                    } else {
                        FreePower();
                    }
                } else {
                    VideoRewardController.potentialVideoReward();
                }
                // The reward object is destroyed on both the forced and the optional path.
                Destroy(coll.gameObject);
                return true;
            }
            // With forceUseItem the effect applies at once and the item destroys itself; otherwise
            // the panel takes the item. The checks run shield, health, freeze, super arrow, so a
            // collider under several item parents matches the first.
            if (forceUseItem) {
                if (coll.GetComponentInParent<GameplayShieldItemController>() != null) {
                    addShield(true);
                    coll.GetComponentInParent<GameplayShieldItemController>().DestroyItem();
                } else if (coll.GetComponentInParent<GameplayHealthItemController>() != null) {
                    addHealth(100);
                    coll.GetComponentInParent<GameplayHealthItemController>().DestroyItem();
                } else if (coll.GetComponentInParent<GameplayFreezeItemController>() != null) {
                    freezeEnemy(true);
                    coll.GetComponentInParent<GameplayFreezeItemController>().DestroyItem();
                } else if (coll.GetComponentInParent<GameplaySuperArrowItemController>() != null) {
                    FreePower();
                    coll.GetComponentInParent<GameplaySuperArrowItemController>().DestroyItem();
                } else return false;
            } else if (coll.GetComponentInParent<GameplayShieldItemController>() != null) {
                itemPanel.takeShieldItem(coll.GetComponentInParent<GameplayShieldItemController>(), time);
            } else if (coll.GetComponentInParent<GameplayHealthItemController>() != null) {
                itemPanel.takeHealthItem(coll.GetComponentInParent<GameplayHealthItemController>(), time);
            } else if (coll.GetComponentInParent<GameplayFreezeItemController>() != null) {
                itemPanel.takeFreezeItem(coll.GetComponentInParent<GameplayFreezeItemController>(), time);
            } else if (coll.GetComponentInParent<GameplaySuperArrowItemController>() != null) {
                itemPanel.takeSuperArrowItem(coll.GetComponentInParent<GameplaySuperArrowItemController>(), time);
            } else
                return false;
            return true;
        }
    }

    public void InitHealth(float NewHealth) { health.setMaximumHealth(NewHealth); }

    private void beHitSoundPlay(bool die = false) {
        // Dead archers play no sound, which also stops a second death sound.
        if (!archer.alive) return;
        audioSource.PlayOneShot(die ? dieSound : beHitSound);
    }

    /// <summary>
    /// Freeze all other enemies
    /// </summary>
    public bool freezeEnemy(bool force = false) {
        // Freezes every other character on a different layer, so characters that share this one's
        // layer are left alone. Returns true if at least one freeze applied. FindObjectsOfType
        // returns only active objects.
        if (!archer.alive) return false;
        bool anyFrozen = false;
        StickmanArcherCharacter[] archers = FindObjectsOfType<StickmanArcherCharacter>();
        foreach (StickmanArcherCharacter item in archers) {
            if (item != this) {
                if (!item.gameObject.layer.Equals(gameObject.layer))
                    if (item.addFreeze(force))
                        anyFrozen = true;
            }
        }
        return anyFrozen;
    }

    /// <summary>
    /// Add a shield
    /// </summary>
    public bool addShield(bool force = false, bool showOnlineItem = true, float duration = 5f) {
        // Without force, an existing child shield blocks the new one; with force, existing shields
        // are destroyed and a fresh one lasts duration seconds.
        if (!archer.alive) return false;
        ShieldController sh = transform.GetComponentInChildren<ShieldController>();
        if (sh != null && !force) {
            return false;
        }
        destroyComponent(typeof(ShieldController));
        ShieldController newShield = Instantiate(shieldPrefab, transform, false);
        // Rotation and position are reset so the shield sits upright at the centre of the
        // character.
        newShield.transform.rotation = Quaternion.identity;
        newShield.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        newShield.duration = duration;
        return true;
    }

    public bool addFreeze(bool force = false) {
        // Without force, a character that is already frozen is skipped; otherwise any existing
        // FreezeElement is replaced with a new one.
        if (!archer.alive) return false;
        if (!force) {
            if (freeze) {
                return false;
            }
        }
        destroyComponent(typeof(FreezeElement));
        Instantiate(freezePrefab.transform, transform, false);
        return true;
    }

    /// <summary>
    /// Increaseing your health by number of health
    /// </summary>
    public bool addHealth(float numberOfHealth) {
        if (!archer.alive) return false;
        // Heals are refused at full health and report false.
        if (health.currentHealth >= health.maximumHealth) return false;
        // The heal is recorded before it is applied, like the damage entries.
        healthChanges.Add(HealthChangeType.buffHealth);
        health.addHealth(numberOfHealth);
        // The popup goes under the nearest Canvas at the top centre of the archer's rect and is
        // removed after 5 seconds.
        Transform healthAnim = Instantiate(healthUpAnimation, SybeViaFunc.getParent(transform, typeof(Canvas)), false);
        healthAnim.position = archer.transform.TransformPoint(new Vector2(archer.rectTransform.rect.center.x, archer.rectTransform.rect.max.y));
        Destroy(healthAnim.gameObject, 5f);
        return true;
    }

    /// <summary>
    /// Grants a free power to the player's power controls
    /// </summary>
    public void FreePower() {
        // Each power control that exists gets FreePower set to 1 and refreshes its state.
        if (!archer.alive || health.currentHealth <= 0) return;

        #region Gameplay Free Power
        PlayerPowerController powerController = FindObjectOfType<PlayerPowerController>();
        if (powerController != null) {
            powerController.FreePower = 1;
            powerController.UpdateState();
        }
        LevelPlayingPowerButton gamePlayButton = FindObjectOfType<LevelPlayingPowerButton>();
        if (gamePlayButton != null) {
            gamePlayButton.FreePower = 1;
            gamePlayButton.UpdateState();
        }
        #endregion
    }

    /// <summary>
    /// Raycasts from the collision point along CollisionVector and takes the first hit on one of
    /// this character's own non-trigger colliders that has a rigidbody and is not on layer 9. That
    /// hit places the blood and sets lastImpactInfo; with no such hit, die falls back to a default
    /// force. This overload always records plain damage.
    /// </summary>
    public void beHit(float healthDamage, Vector2 CollisionPoint, Vector2 CollisionVector) {
        RaycastHit2D[] hits = Physics2D.RaycastAll(CollisionPoint, CollisionVector);
        RaycastHit2D hit = hits.Where(h => h.collider.GetComponentInParent<StickmanArcherCharacter>() == this && h.collider.attachedRigidbody != null && !h.collider.isTrigger && h.collider.gameObject.layer != 9).FirstOrDefault();
        if (hit.collider != null) {
            RectTransform b = Instantiate(blood, hit.collider.transform, false);
            b.position = hit.point;
            b.rotation = Quaternion.identity;
            BloodController bloodController = b.GetComponent<BloodController>();
            // The blood points along the hit direction and is mirrored when the archer's x scale
            // is negative.
            bloodController.transform.rotation = Quaternion.FromToRotation(new Vector2(1, 0), (archer.transform.localScale.x < 0 ? 1 : -1) * CollisionVector);
            // A killing blow gets a slightly longer spray, 0.13 instead of 0.12.
            bloodController.duration = (health.currentHealth - healthDamage <= 0) ? .13f : .12f;
            // Spray rate grows with damage: 70 damage gives a scale of 1, and 140 gives 2.
            bloodController.rateOverTimeScale = 2 * healthDamage / 140;
            // Removed once both the emission time and the particle lifetime have passed.
            Destroy(b.gameObject, bloodController.duration + bloodController.lifeTime);
            lastImpactInfo = new LastImpactInfo() {
                Rigidbody = hit.collider.attachedRigidbody,
                Collider = hit.collider,
                Force = CollisionVector,
            };
        } else {
            lastImpactInfo = null;
        }
        lastHitHeadshot = false;
        healthChanges.Add(HealthChangeType.damage);
        // Only non-lethal hits play the hit sound; a lethal hit leaves its sound to die.
        if (health.currentHealth - healthDamage > 0)
            beHitSoundPlay();
        archer.beHit();
        // Health is lowered last, so if this drop triggers onDie, die already sees this hit's
        // lastImpactInfo.
        health.addHealth(-healthDamage);
    }

    /// <summary>
    /// Doubles damage when the collider's, parent's or grandparent's name is in x2DamageName; 30
    /// damage becomes 60 and the hit counts as a headshot.
    /// </summary>
    void beHit(float healthDamage, Collision2D coll) {
        if (coll != null &&
            (UniversalFunc.isExist(coll.collider.transform.name, x2DamageName) ||
            UniversalFunc.isExist(coll.collider.transform.parent.name, x2DamageName) ||
            UniversalFunc.isExist(coll.collider.transform.parent.parent.name, x2DamageName))) {
            healthDamage *= 2;
            lastHitHeadshot = true;
            // The headshot tip appears only when the doubled damage kills a living archer.
            if (archer.alive && health.currentHealth - healthDamage <= 0)
                headShotTip();
            headshot = true;
            healthChanges.Add(HealthChangeType.headshot);
        } else {
            lastHitHeadshot = false;
            healthChanges.Add(HealthChangeType.damage);
        }
        // Optional floating number 36 units above the archer's rect: 2000 for a headshot, 1000
        // otherwise.
        if (GamePref.isBloodCount) {/// blood drop to text
            BloodCountController bloodCount = Instantiate<BloodCountController>(Resources.Load<BloodCountController>("Blood Count"), SybeViaFunc.getParent(transform, typeof(Canvas)), false);
            bloodCount.transform.position = archer.rectTransform.TransformPoint(new Vector2(archer.rectTransform.rect.center.x, archer.rectTransform.rect.max.y) + new Vector2(0, 36));
            bloodCount.SetText(lastHitHeadshot ? 2000 : 1000);
        }
        if (coll != null) {
            lastImpactInfo = new LastImpactInfo() {
                Rigidbody = coll.collider.attachedRigidbody,
                Collider = coll.collider,
                Force = -SybeViaFunc.collisionVelocity(coll),
            };
        } else {
            lastImpactInfo = null;
        }
        if (coll != null) {
            RectTransform b = Instantiate(blood, coll.collider.transform, false);
            // Falls back to the other collider's position when the collision has no contact
            // points.
            b.position = coll.contacts.Length > 0 ? coll.contacts[0].point : (Vector2)coll.otherCollider.transform.position;
            b.rotation = Quaternion.identity;
            BloodController bloodController = b.GetComponent<BloodController>();
            bloodController.transform.rotation = Quaternion.FromToRotation(new Vector2(1, 0), (archer.transform.localScale.x < 0 ? 1 : -1) * -SybeViaFunc.collisionVelocity(coll));
            bloodController.duration = (health.currentHealth - healthDamage <= 0) ? .13f : .12f;
            bloodController.rateOverTimeScale = 2 * healthDamage / 140;
            Destroy(b.gameObject, bloodController.duration + bloodController.lifeTime);
        }
        if (health.currentHealth - healthDamage > 0)
            beHitSoundPlay();
        archer.beHit();
        health.addHealth(-healthDamage);
    }
    /// <summary> Show headshot sprite on arecher </summary>
    public void headShotTip() {
        // Placed 30 units past the rect's left edge when the archer's x scale is negative and past
        // the right edge otherwise, level with the top.
        Transform headShot = Instantiate(headShotPrefab, transform, false);
        RectTransform r = GetComponent<RectTransform>();
        if (archer.transform.localScale.x < 0) {
            headShot.position = r.TransformPoint(new Vector2(r.rect.min.x - 30, r.rect.max.y));
        } else {
            headShot.position = r.TransformPoint(new Vector2(r.rect.max.x + 30, r.rect.max.y));
        }
    }

    /// <summary> Destroy all objects holding a component of the given type (ShieldController, FreezeElement...) </summary>
    void destroyComponent(System.Type type) {
        // Only active children are searched, and the whole GameObject holding each component is
        // destroyed.
        foreach (Component com in transform.GetComponentsInChildren(type))
            Destroy(com.gameObject);
    }

    /// <summary>
    /// Clears shields and freezes, then builds the death push from the last impact when there is
    /// one.
    /// </summary>
    public void die() {
        destroyComponent(typeof(ShieldController));
        destroyComponent(typeof(FreezeElement));
        if (lastImpactInfo != null) {
            Vector2 contactPoint = lastImpactInfo.Collider.transform.TransformPoint(lastImpactInfo.Collider.GetComponent<RectTransform>().rect.center);
            Vector2 contactPointLocal = archer.transform.InverseTransformPoint(contactPoint);
            float hitHeight = (contactPointLocal.y - archer.rectTransform.rect.min.y) / (archer.rectTransform.rect.max.y - archer.rectTransform.rect.min.y);
            // Adds 50 upward, then scales by a random 1 to 1.7; for example, force (100, 0) gives
            // between (100, 50) and (170, 85).
            Vector2 force = Random.Range(1f, 1.7f) * (lastImpactInfo.Force * 1f + new Vector2(0f, 50f));
            die(lastImpactInfo.Collider, force);
        } else {
            // With no recorded impact, a fixed push of (50, 50) is used.
            die(null, new Vector2(50, 50));
        }
    }

    /// <summary>
    /// Destroy current object, destroyDelay seconds later.
    /// </summary>
    public void die(Collider2D behitColl, Vector2 force) {
        // The alive check makes repeated calls harmless.
        if (!archer.alive) return;//avoid die numerous time
        if (!immortal) {
            stopMove();
            beHitSoundPlay(true);
            // Enables breakout on all children, including inactive ones.
            foreach (var item in GetComponentsInChildren<ObjectBreakout>(true)) {
                item.enabled = true;
            }
            // Pending coroutines and invokes on the archer are stopped before its death runs.
            archer.StopAllCoroutines();
            archer.CancelInvoke();
            archer.die(behitColl, force);
            // Drains health to zero so the health state matches the death.
            health.addHealth(-health.maximumHealth);
            // A negative destroyDelay keeps the body in the scene.
            if (destroyDelay >= 0)
                Destroy(transform.gameObject, destroyDelay);
        } else archer.alive = true;
        onDie.Invoke();
    }

    /// <summary>
    /// Removes movement and tween components from this object only, not from its children.
    /// </summary>
    void stopMove() {
        foreach (var item in GetComponents<MovableObject>()) {
            Destroy(item);
        }
        foreach (var item in GetComponents<iTween>()) {
            Destroy(item);
        }
    }

    /// <summary>
    /// Parameterless entry point to die().
    /// </summary>
    void tq() {
        die();
    }
}
