/*
 * Turns the object into a one-shot bomb. On the first non-trigger contact it fires onExplode, then
 * kills every StickmanArcherCharacter inside affectArea that has no shield. It then strips its own
 * colliders and rigidbodies, swaps the image for the explosion visuals and plays one of two
 * sounds. Awake wires the trigger callback, and OnBoomCollision can also be called directly with a
 * null collider to detonate without a hit.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoomController : MonoBehaviour {
    /// <summary>
    /// Set on the first accepted collision, so later contacts or repeated calls do nothing.
    /// </summary>
    bool exploded;
    public string[] ignoreTags;
    public AudioClip freeExplode;
    public AudioClip damageExplode;
    AudioSource audioSource;
    public CircleCollider2D affectArea;
    public Transform ExplodeAnimation;
    public Transform Image;

    public UnityEvent onExplode = new UnityEvent();

    void Awake() {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 0.6f;
        TriggerEnterExitCallback2D callback = gameObject.AddComponent<TriggerEnterExitCallback2D>();
        callback.ignoreTags = ignoreTags;
        callback.onTriggerEnter.AddListener(OnBoomCollision);
    }

    public void OnBoomCollision(GameObject obj, Collider2D coll) {
        if (coll != null && coll.isTrigger == true) {
            return;
        }
        if (exploded == true) {
            return;
        }
        exploded = true;
        onExplode.Invoke();
        bool damaged = calculateExplosion(coll);
        // Needs a child named Exploder, which is shown briefly and removed after 0.2 seconds,
        // while the whole bomb lives one second.
        Transform Exploder = transform.Find("Exploder");
        // Inactive children are included, and only enabled solid colliders are removed, so trigger
        // colliders stay.
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>(true);
        foreach (Collider2D collider in colliders) {
            if (collider.enabled) {
                if (!collider.isTrigger) {
                    Destroy(collider);
                }
            }
        }
        Rigidbody2D[] rigidbodys = GetComponentsInChildren<Rigidbody2D>(true);
        foreach (Rigidbody2D rigidbody in rigidbodys) {
            Destroy(rigidbody);
        }
        Image.gameObject.SetActive(false);
        Exploder.gameObject.SetActive(true);
        ExplodeAnimation.gameObject.SetActive(true);
        Destroy(Exploder.gameObject, 0.2f);
        Destroy(gameObject, 1f);
        if (damaged) {
            audioSource.PlayOneShot(damageExplode);
        } else {
            audioSource.PlayOneShot(freeExplode);
        }
    }

    bool calculateExplosion(Collider2D collider) {
        bool damaged = false;
        if (collider != null) {
            if (collider.transform.GetComponent<ArrowController>() != null) {
                Destroy(collider.gameObject);
            }
        }
        // Converts the circle to world space. Radius 0.5 with lossyScale.x 2 gives a search radius
        // of 1 around the transformed offset.
        CircleCollider2D area = affectArea;
        Vector2 globalOffset = area.transform.TransformPoint(area.offset);
        float globalRadius = (area.radius * area.transform.lossyScale.x);
        Collider2D[] cols = Physics2D.OverlapCircleAll(globalOffset, globalRadius);
        foreach (Collider2D col in cols) {
            Transform body = SybeViaFunc.getParent(col.transform, typeof(StickmanArcherCharacter));
            StickmanArcherCharacter archer = body.GetComponent<StickmanArcherCharacter>();
            if (archer != null) {
                ShieldController shield = archer.GetComponentInChildren<ShieldController>();
                // Any ShieldController under the archer makes it immune; otherwise the death
                // direction points from the bomb to the overlapping collider.
                if (shield == null) {
                    archer.healthChanges.Add(StickmanArcherCharacter.HealthChangeType.boom);
                    archer.die(null, col.transform.position - transform.position);
                    damaged = true;
                }
            }
        }

        return damaged;
    }
}
