using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FuncHingeJoints
{
    // The parts of one stickman never collide with each other.
    public static void IgnoreColliderAll(Transform transform)
    {
        Collider2D[] colliders = transform.GetComponentsInChildren<Collider2D>(true);
        for (int i = 0; i < colliders.Length - 1; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                Physics2D.IgnoreCollision(colliders[i], colliders[j]);
            }
        }
    }

    // Every body moves up to be a direct child of transform, keeping its place in the world, so
    // that no body drags another along through the hierarchy; only the joints hold them together.
    public static void RigibodyApart(Transform transform)
    {
        foreach (Rigidbody2D rigidbody in transform.GetComponentsInChildren<Rigidbody2D>(true))
        {
            if (rigidbody.transform != transform)
            {
                rigidbody.transform.SetParent(transform, true);
            }
        }
    }

    // Gives the parts of transform the bodies and hinges of the parts of the same name in prefab,
    // each body's mass scaled by mass; connected anchors are configured from the current pose.
    public static void addJointsContent(Transform prefab, Transform transform, float mass, bool ignoreCollider)
    {
        GameObject[] parts = SybeViaFunc.getAllChildren(transform.gameObject);
        List<Rigidbody2D> rigidbodies = new List<Rigidbody2D>();

        foreach (Rigidbody2D source in prefab.GetComponentsInChildren<Rigidbody2D>(true))
        {
            GameObject part = parts.FirstOrDefault(p => p.name.Equals(source.name));
            if (part == null)
            {
                continue;
            }
            Rigidbody2D rigidbody = part.GetComponent<Rigidbody2D>();
            if (rigidbody == null)
            {
                rigidbody = part.AddComponent<Rigidbody2D>();
            }
            rigidbody.bodyType = source.bodyType;
            rigidbody.mass = source.mass * mass;
            rigidbodies.Add(rigidbody);
        }

        foreach (HingeJoint2D source in prefab.GetComponentsInChildren<HingeJoint2D>(true))
        {
            Rigidbody2D rigidbody = rigidbodies.FirstOrDefault(r => r.name.Equals(source.name));
            if (rigidbody == null)
            {
                continue;
            }
            HingeJoint2D joint = rigidbody.gameObject.AddComponent<HingeJoint2D>();
            if (source.connectedBody != null)
            {
                joint.connectedBody = rigidbodies.FirstOrDefault(r => r.name.Equals(source.connectedBody.name));
            }
            joint.anchor = source.anchor;
            joint.limits = source.limits;
            joint.useLimits = source.useLimits;
        }

        if (ignoreCollider)
        {
            IgnoreColliderAll(transform);
        }
    }
}
