/*
 * Prepares a stickman ragdoll when it wakes. It caches every descendant, records their joint state
 * as the "normal" aspect, and gives each child named colliderName a capsule collider. It then
 * stops all active colliders from hitting one another and shifts hinge limits by the collider
 * child's rotation. Later calls reuse the cached childs array to apply aspects, make bodies
 * kinematic or dynamic, lock or unlock joints, rebuild hinges or zero their limits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StickmanStartGenerator : MonoBehaviour
{
    [NonSerialized] public GameObject[] childs;
    [NonSerialized] public Collider2D[] colliders;

    public static string colliderName = "TTTTTTTT";

    /// <summary>
    /// Guards the one-time limit offset in updateJointLimit; flipJointLimit also sets it, so a flip
    /// before Awake makes updateJointLimit skip.
    /// </summary>
    private bool limitUpdated = false;
    private Dictionary<string, JointUtility.StickmanJoint[]> aspects = new Dictionary<string, JointUtility.StickmanJoint[]>();

    /// <summary>
    /// Order matters: colliders are added before the Collider2D scan so the new capsules join the
    /// ignore pass, and the "normal" aspect is captured before any hinge limit is shifted.
    /// </summary>
    void Awake()
    {
        childs = SybeViaFunc.getAllChildren(transform.gameObject);
        addAspect("normal", JointUtility.getAllJoint(childs, colliderName));
        GameObject[] colliderObjs = getAllChildByName(childs, colliderName);
        foreach (GameObject obj in colliderObjs)
            addCapsuleCollider(obj.transform);
        GameObject[] allCollider2D = getAllObjectsWithComponent(childs, typeof(Collider2D));
        colliders = SybeViaFunc.getAllCollider2D(allCollider2D, false);
        ignoreAllCollider(colliders);
        updateJointLimit();
    }

    void Start()
    {

    }

    /// <summary>
    /// Returns Inverse(param * Inverse(root)) * root, which simplifies to root * Inverse(param) *
    /// root.
    /// </summary>
    Quaternion inverse(Quaternion param, Quaternion root)
    {
        Quaternion rootInverse = param * Quaternion.Inverse(root);
        return Quaternion.Inverse(rootInverse) * root;
    }

    public void addAspect(string name, GameObject obj)
    {
        // Dictionary.Add throws ArgumentException if the name is already registered, including
        // "normal", which Awake adds.
        aspects.Add(name, JointUtility.getAllJoint(SybeViaFunc.getAllChildren(obj), colliderName));
    }

    public void addAspect(string name, JointUtility.StickmanJoint[] aspect)
    {
        aspects.Add(name, aspect);
    }

    /// <summary>
    /// Returns false and logs an error for an unknown name, leaving the stickman unchanged.
    /// </summary>
    public bool applyAspect(string name)
    {
        if (!aspects.ContainsKey(name))
        {
            Debug.LogError("Wrong Aspect \"name\" at applyAspect");
            return false;
        }
        JointUtility.applyJoints(gameObject, aspects[name]);
        return true;
    }

    public void beStatic(bool isStatic)
    {
        // Includes inactive children, so every body under this object switches between Kinematic
        // and Dynamic.
        Rigidbody2D[] rigidbodies = gameObject.GetComponentsInChildren<Rigidbody2D>(true);
        foreach (var rb in rigidbodies)
        {
            rb.bodyType = isStatic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
    }

    public void enableJoints(bool enable)
    {
        GameObject[] allRigidbody = getAllObjectsWithComponent(childs, typeof(Rigidbody2D));
        foreach (GameObject jObj in allRigidbody)
        {
            Rigidbody2D r = jObj.GetComponent<Rigidbody2D>();
            if (r != null) {
                if (enable)
                {
                    r.constraints = RigidbodyConstraints2D.None;
                }
                else
                {
                    // Disabling locks both position axes and rotation, so the bodies stay where
                    // they are while their joints are off.
                    r.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
                }
            }
            Joint2D j = jObj.GetComponent<Joint2D>();
            if (j != null)
            {
                j.enabled = enable;
            }
        }
    }

    public void resetHingeJoint2D()
    {
        // The array is captured before any hinge is added, so the new hinges are not visited by
        // this loop.
        HingeJoint2D[] joints = transform.GetComponentsInChildren<HingeJoint2D>(true);
        foreach (var joint in joints)
        {
            HingeJoint2D newHinge = joint.gameObject.AddComponent<HingeJoint2D>();
            newHinge.enableCollision = joint.enableCollision;
            newHinge.connectedBody = joint.connectedBody;
            newHinge.anchor = joint.anchor;
            newHinge.connectedAnchor = joint.connectedAnchor;
            newHinge.autoConfigureConnectedAnchor = joint.autoConfigureConnectedAnchor;
            // The copied value is overwritten at once, so the connectedAnchor copied above stays
            // fixed instead of being recomputed.
            newHinge.autoConfigureConnectedAnchor = false;
            newHinge.motor = joint.motor;
            newHinge.useMotor = joint.useMotor;
            // A negative world x scale mirrors the body, so limits are negated and swapped: [-30,
            // 45] becomes [-45, 30].
            if (transform.lossyScale.x < 0)
            {
                JointAngleLimits2D oldLimit = joint.limits;
                float oldMin = oldLimit.min;
                float oldMax = oldLimit.max;
                oldLimit.min = -oldMax;
                oldLimit.max = -oldMin;
                joint.limits = oldLimit;
                newHinge.limits = oldLimit;
            }
            else
            {
                newHinge.limits = joint.limits;
            }
            newHinge.useLimits = joint.useLimits;
            // Infinite break values are replaced with float.MaxValue.
            newHinge.breakForce = float.IsInfinity(joint.breakForce) ? float.MaxValue : joint.breakForce;
            newHinge.breakTorque = float.IsInfinity(joint.breakTorque) ? float.MaxValue : joint.breakTorque;

            // Disabled first because Unity's Destroy takes effect later in the frame, and until
            // then both hinges would act on the body.
            joint.enabled = false;
            Destroy(joint);
        }
    }

    public void freeze()
    {
        GameObject[] allHingeJoint2D = getAllObjectsWithComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject jObj in allHingeJoint2D)
        {
            HingeJoint2D j = jObj.GetComponent<HingeJoint2D>();
            if (j != null)
            {
                // Zero min and max pin each hinge at its reference angle; this only constrains
                // joints whose useLimits is on.
                JointAngleLimits2D limit = j.limits;
                limit.min = 0;
                limit.max = 0;
                j.limits = limit;
            }
        }
    }

    private void flipJointLimit()
    {
        GameObject[] allHingeJoint2D = getAllObjectsWithComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject jObj in allHingeJoint2D)
        {
            HingeJoint2D j = jObj.GetComponent<HingeJoint2D>();
            // No null check: getAllObjectsWithComponent has already picked objects that carry a
            // HingeJoint2D.
            JointAngleLimits2D limit = j.limits;
            float oldMin = limit.min;
            float oldMax = limit.max;
            limit.min = -oldMax;
            limit.max = -oldMin;
            j.limits = limit;
        }
        limitUpdated = true;
    }

    private void updateJointLimit()
    {
        if (limitUpdated)
            return;
        GameObject[] allHingeJoint2D = getAllObjectsWithComponent(childs, typeof(HingeJoint2D));
        foreach (GameObject jObj in allHingeJoint2D)
        {
            HingeJoint2D j = jObj.GetComponent<HingeJoint2D>();
            // Each hinge object needs a direct child named colliderName, or Find returns null and
            // this line throws.
            RectTransform cRect = jObj.transform.Find(colliderName).GetComponent<RectTransform>();
            JointAngleLimits2D limit = j.limits;
            // For a child turned -30 degrees, eulerAngles.z is 330 and quaternion z is negative,
            // so fixAngle is -30 and limits [-10, 10] become [-40, -20].
            float fixAngle = getZAngle(cRect.localRotation.z, cRect.localRotation.eulerAngles.z);
            limit.min += fixAngle;
            limit.max += fixAngle;
            j.limits = limit;
        }
        limitUpdated = true;
    }

    /// <summary>
    /// Maps Unity's 0 to 360 euler angle to a signed one using the sign of the quaternion's z
    /// component, which matches the sign of the rotation.
    /// </summary>
    private float getZAngle(float quaternionZ, float eulerZ)
    {
        if (quaternionZ >= 0)
            return eulerZ;
        return eulerZ - 360;
    }

    private GameObject[] getAllChildByName(GameObject[] list, string name, bool allCorrect = true)
    {
        List<GameObject> objs = new List<GameObject>();
        foreach (GameObject obj in list)
        {
            // allCorrect true needs an exact, case-sensitive name match; false accepts a
            // case-insensitive substring.
            if (allCorrect ? obj.name.Equals(name) : obj.name.ToLower().Contains(name.ToLower()))
                objs.Add(obj);
        }
        return objs.ToArray();
    }

    private GameObject[] getAllObjectsWithComponent(GameObject[] list, Type type)
    {
        List<GameObject> objs = new List<GameObject>();
        foreach (GameObject obj in list)
        {
            // Null entries are skipped, so destroyed objects in the cached array are tolerated.
            if (obj != null && obj.GetComponent(type) != null)
                objs.Add(obj);
        }
        return objs.ToArray();
    }

    private void addCapsuleCollider(Transform transform)
    {
        CapsuleCollider2D cc = transform.GetComponent<CapsuleCollider2D>();
        if (cc == null)
        {
            // An object that already has a Collider2D other than a capsule keeps it untouched.
            if (transform.GetComponent<Collider2D>() != null)
                return;
            cc = transform.gameObject.AddComponent<CapsuleCollider2D>();
        }
        RectTransform cRect = transform.GetComponent<RectTransform>();
        cc.offset = cRect.rect.center;
        cc.direction = CapsuleDirection2D.Horizontal;
        // The capsule spans the rect horizontally and its length adds the height for the rounded
        // ends: a 100 by 20 rect gives a 120 by 20 capsule centered on the rect.
        cc.size = new Vector2(cRect.rect.width + cRect.rect.height, cRect.rect.height);
    }

    private void ignoreAllCollider(Collider2D[] colliders)
    {
        // Visits each unordered pair once: 10 colliders give 45 IgnoreCollision calls; with none
        // or one the loop body never runs.
        for (int i = 0; i < colliders.Length - 1; i++)
            for (int j = i + 1; j < colliders.Length; j++)
            {
                if (colliders[i].gameObject.activeInHierarchy && colliders[i].gameObject.activeSelf
                    && colliders[j].gameObject.activeInHierarchy && colliders[j].gameObject.activeSelf)
                    Physics2D.IgnoreCollision(colliders[i], colliders[j]);
            }
    }
}
