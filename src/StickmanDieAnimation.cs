/*
 * Throws a defeated stickman's body apart. Once the struck collider has a rigidbody, it measures
 * how high on the body the hit landed, using the center, top and bottom markers. It then gives
 * every listed body part its own impulse, scaled by that height and by the hit's strength. Last,
 * it pushes the struck part itself with the clamped hit force. A negative world x scale marks a
 * left-facing body, which mirrors the body-part angles.
 */
using UnityEngine;

public class StickmanDieAnimation : MonoBehaviour
{
    [System.Serializable]
    public class BodyPartForce
    {
        public float Force;
        public float ForceAngle;
        public bool isLocalAngle;
        public Transform transform;
        public float TopContactScale = 1;
        public float BottomContactScale = 1;
    }

    public BodyPartForce[] BodyPartsForce;
    public Transform CenterContactForce;
    public Transform TopContactForce;
    public Transform BottomContactForce;
    public float StandardContactForce;
    public float ForceScale;
    public float TopContactForceScale = 1;
    public float BottomContactForceScale = 1;
    public float ContactForceScale = 1;
    public float MaximumForce = 500;

    void Start()
    {

    }

    public void Animate(Collider2D coll, Vector2 force)
    {
        // The first lambda is the wait condition: it holds once the collider is destroyed or has
        // an attached rigidbody. The second lambda applies the forces and returns at once if the
        // collider is gone.
        StartCoroutine(FuncGO.WaitCoroutine(
            () =>
            {
                return coll == null || coll.attachedRigidbody != null;
            }, () =>
            {
                if(coll == null)
                    return;

                bool isLeft = transform.lossyScale.x < 0;

                float YContactPoint = 1;

                var YContactPointOnTarget = coll.attachedRigidbody.transform.TransformPoint(coll.attachedRigidbody.centerOfMass).y;
                var YFromCenter = CenterContactForce.position.y;
                // YContactPoint is clamped to run from -1 at the bottom marker, through 0 at the
                // center, to 1 at the top. Example: center y 0, top y 2 and the struck body's
                // center of mass at y 1 give 0.5. With TopContactForceScale 3, YMagnitude is
                // Lerp(1, 3, 0.5) = 2.
                if (YContactPointOnTarget >= YFromCenter)
                {
                    var YTop = TopContactForce.position.y;
                    YContactPoint = Mathf.Clamp(Mathf.Abs((YContactPointOnTarget - YFromCenter) / (YTop - YFromCenter)), 0, 1);
                }
                else
                {
                    var YBottom = BottomContactForce.position.y;
                    YContactPoint = -Mathf.Clamp(Mathf.Abs((YContactPointOnTarget - YFromCenter) / (YBottom - YFromCenter)), 0, 1);
                }

                float YMagnitude = (YContactPoint >= 0) ? Mathf.Lerp(1, TopContactForceScale, YContactPoint) : Mathf.Lerp(1, BottomContactForceScale, -YContactPoint);

                float Direction = isLeft ? -1 : 1;
                // Hit strength relative to StandardContactForce, e.g. a force of 1000 over 500
                // doubles every part impulse.
                float normalizedMagnitude = force.magnitude / StandardContactForce;
                for (int i = 0; i < BodyPartsForce.Length; i++)
                {
                    BodyPartForce partForce = BodyPartsForce[i];
                    var partBody = partForce.transform.GetComponent<Rigidbody2D>();
                    if (partBody != null)
                    {
                        float CombinedNormalizedMagnitude = (YContactPoint >= 0) ? Mathf.Lerp(1, partForce.TopContactScale, YContactPoint) : Mathf.Lerp(1, partForce.BottomContactScale, -YContactPoint);

                        // In local mode the push is the part's own x axis turned by ForceAngle and
                        // normalized. In world mode (0, Force) is tilted toward the facing side:
                        // angle 30 facing right gives about (0.5, 0.87) times Force, mirrored in x
                        // when facing left.
                        Vector2 forceToAdd = partForce.isLocalAngle ? (partForce.transform.TransformPoint(Quaternion.Euler(0, 0, partForce.ForceAngle) * new Vector2(1, 0)) - partForce.transform.TransformPoint(Vector2.zero)).normalized * partForce.Force : (Vector2)(Quaternion.Euler(0, 0, -Direction * partForce.ForceAngle) * new Vector2(0, partForce.Force));
                        partBody.AddForce(forceToAdd * ForceScale * CombinedNormalizedMagnitude * normalizedMagnitude, ForceMode2D.Impulse);
                    }
                }
                coll.attachedRigidbody.AddForce(Vector2.ClampMagnitude(force * ContactForceScale * YMagnitude * ForceScale, MaximumForce), ForceMode2D.Impulse);
            }
        ));
    }
}
