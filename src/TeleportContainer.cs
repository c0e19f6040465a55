/*
 * Moves this object toward the from station at fromSpeed units per second and, once within 0.01
 * units, snaps it to the to station and stops. On Awake it removes every other TeleportContainer
 * on the same GameObject. On Start it destroys joints in its hierarchy that are not connected to a
 * body inside it, leaving the object free of outside links. enableSimulation switches colliders,
 * rigidbodies and joints of a hierarchy on or off together.
 */
using UnityEngine;

public class TeleportContainer : MonoBehaviour
{
    public TeleStation from;
    public TeleStation to;
    public float fromSpeed;
    public float toTime;
    bool moveFrom = true;
    void Awake()
    {
        // GetComponents also returns this instance, hence the self check; the rest are removed so
        // only one container drives the motion.
        var components = this.transform.GetComponents<TeleportContainer>();
        foreach (TeleportContainer t in components)
        {
            if (t != this)
            {
                Destroy(t);
            }
        }
    }
    void Start()
    {
        breakAllJoint(this.transform);
    }
    void Update()
    {
        float deltaTime = Time.deltaTime;
        if (moveFrom)
        {
            // The gap is measured before moving, so arrival is detected a frame after the object
            // lands; ClampMagnitude caps each step at fromSpeed*deltaTime, e.g. speed 2 at 0.02 s
            // moves at most 0.04 units.
            Vector2 diffPosition = this.from.transform.position - this.transform.position;
            this.transform.Translate(Vector2.ClampMagnitude(diffPosition, this.fromSpeed * deltaTime), Space.World);
            if (diffPosition.magnitude <= 0.01f)
            {
                switchStation();
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// With moveFrom false, Update's else branch does nothing, so the object stays at the to
    /// station.
    /// </summary>
    void switchStation()
    {
        moveFrom = false;
        this.transform.position = this.to.transform.position;
    }
    /// <summary>
    /// Inactive children are included; a joint whose connected body is null or outside the given
    /// transform's hierarchy is destroyed.
    /// </summary>
    public void breakAllJoint(Transform transform)
    {
        var joints = transform.GetComponentsInChildren<Joint2D>(true);
        foreach (Joint2D joint in joints)
        {
            if (!isJointConnectedBodyInTransform(joint, transform))
            {
                Destroy(joint);
            }
        }
    }
    /// <summary>
    /// Inactive children are included, so the same call with true re-enables everything it
    /// disabled.
    /// </summary>
    public void enableSimulation(Transform transform, bool enable)
    {
        var colliders = transform.GetComponentsInChildren<Collider2D>(true);
        foreach (Collider2D co in colliders)
        {
            co.enabled = enable;
        }
        var rigidbodies = transform.GetComponentsInChildren<Rigidbody2D>(true);
        foreach (Rigidbody2D co in rigidbodies)
        {
            co.simulated = enable;
        }
        var joints = transform.GetComponentsInChildren<Joint2D>(true);
        foreach (Joint2D co in joints)
        {
            co.enabled = enable;
        }
    }

    /// <summary>
    /// Treats a transform as a child of itself, then walks parents up to the root.
    /// </summary>
    bool isChildOf(Transform child, Transform parent)
    {
        if (child == parent)
        {
            return true;
        }
        Transform iter = child.parent;
        while (iter != null)
        {
            if (iter == parent)
            {
                return true;
            }
            iter = iter.parent;
        }
        return false;
    }
    bool isJointConnectedBodyInTransform(Joint2D joint, Transform parent)
    {
        var rigid = getConnectedRigidbody(joint);
        if (rigid != null && isChildOf(rigid.transform, parent))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Casts to each listed 2D joint type in turn and reads its connectedBody; any other type
    /// yields null, which breakAllJoint treats as an outside link and destroys.
    /// </summary>
    Rigidbody2D getConnectedRigidbody(Joint2D joint)
    {
        var dis = joint as DistanceJoint2D;
        if (dis != null)
        {
            return dis.connectedBody;
        }
        var fix = joint as FixedJoint2D;
        if (fix != null)
        {
            return fix.connectedBody;
        }
        var fri = joint as FrictionJoint2D;
        if (fri != null)
        {
            return fri.connectedBody;
        }
        var hin = joint as HingeJoint2D;
        if (hin != null)
        {
            return hin.connectedBody;
        }
        var rel = joint as RelativeJoint2D;
        if (rel != null)
        {
            return rel.connectedBody;
        }
        var sli = joint as SliderJoint2D;
        if (sli != null)
        {
            return sli.connectedBody;
        }
        var spr = joint as SpringJoint2D;
        if (spr != null)
        {
            return spr.connectedBody;
        }
        var tar = joint as TargetJoint2D;
        if (tar != null)
        {
            return tar.connectedBody;
        }
        var whe = joint as WheelJoint2D;
        if (whe != null)
        {
            return whe.connectedBody;
        }
        return null;
    }
}
