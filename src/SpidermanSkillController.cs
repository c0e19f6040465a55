/*
 * Gives the Spiderman hero a web skill. On OnApplySkill a silk effect is sent toward the rival. A
 * ray along the same line picks the first archer in the way, or the obstacle that stops it,
 * setting off BoomControllers and skipping arrow-passable colliders. When the silk reaches an
 * archer, a web is attached and that archer stays frozen for three seconds or until death. The
 * silk itself is removed half a second after it arrives.
 */
using UnityEngine;

public class SpidermanSkillController : MonoBehaviour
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


    public SpiderSilkController SpiderSilkPrefab;
    public RectTransform SpiderWebPrefab;
    public AudioClip AudioClip;

    void Start()
    {
        Archer.archer.OnApplySkill.AddListener(ApplySkill);
    }

    public void ApplySkill()
    {
        var Rival = Archer.archer.rival;
        if (Rival != null && Rival.archer.alive)
        {
            var SpiderSilk = Instantiate(SpiderSilkPrefab);
            var Position = transform.position;
            var Destination = Rival.transform.TransformPoint(Rival.rectTransform.rect.center);
            // The silk reads these fields in its Start, which runs after this method returns, so
            // they must be set here, right after Instantiate.
            SpiderSilk.StartPosition = transform.position;
            SpiderSilk.Destination = Rival.transform;
            SpiderSilk.DestinationLocalPosition = Rival.rectTransform.rect.center;
            var hits = Physics2D.RaycastAll(Position, Destination - Position);

            var HitArcher = Rival;
            bool GetRealTarget = true;
            for (int i = 0; i < hits.Length; i++)
            {
                var hit = hits[i];
                if (hit.collider.gameObject.layer == 9 || Archer == hit.collider.GetComponentInParent<StickmanArcherCharacter>())
                    continue;
                else
                {
                    if (hit.collider.GetComponentInParent<StickmanArcherCharacter>() != null)
                    {
                        HitArcher = hit.collider.GetComponentInParent<StickmanArcherCharacter>();

                        SpiderSilk.Destination = hit.collider.transform;
                        SpiderSilk.DestinationLocalPosition = hit.collider.transform.InverseTransformPoint(hit.point);
                        break;
                    }
                }
                if (hit.collider.GetComponentInParent<BoomController>() != null)
                {
                    hit.collider.GetComponentInParent<BoomController>().OnBoomCollision(null, null);
                    continue;
                }
                if (Archer._OnArrowTriggerEnter(null, hit.collider)) continue;

                // An obstacle caught the silk, so it ends on the hit point and no web is spawned.
                GetRealTarget = false;
                SpiderSilk.Destination = hit.collider.transform;
                SpiderSilk.DestinationLocalPosition = hit.collider.transform.InverseTransformPoint(hit.point);
                break;
            }

            if (GetRealTarget)
                SpiderSilk.OnFinish.AddListener(() =>
                {
                    // Parented to the archer with worldPositionStays false, so the web keeps the
                    // prefab's local placement on the body.
                    var SpiderWeb = Instantiate(SpiderWebPrefab, HitArcher.transform, false);
                    HitArcher.freeze = true;
                    SoundController.i.AudioSource.PlayOneShot(AudioClip);
                    var tween = TweenAction.addTweenAction(SpiderWeb.gameObject, (float value) =>
                    {
                        // Checked on every step, so a rival who dies while webbed is unfrozen and
                        // cleared at once.
                        if (!HitArcher.archer.alive)
                        {
                            HitArcher.freeze = false;
                            Destroy(SpiderWeb.gameObject);
                        }
                    }, new Vector2(0, 1), 3);
                    tween.onFinish = () =>
                    {
                        // After three seconds the freeze is lifted and the web is removed.
                        HitArcher.freeze = false;
                        Destroy(SpiderWeb.gameObject);
                    };
                });

            // Added after the web listener, so on arrival the web is made first. The silk is
            // cleaned up whether or not a web was made.
            SpiderSilk.OnFinish.AddListener(() =>
            {
                Destroy(SpiderSilk.gameObject, 0.5F);
            });
        }
    }
}
