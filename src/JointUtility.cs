using System.Collections.Generic;
using UnityEngine;

public static class JointUtility
{
    // The pose of one body part: a part is a child holding a collider child named colliderName.
    public class StickmanJoint
    {
        public string name;
        public Vector3 localPosition;
        public Quaternion localRotation;
    }

    public static StickmanJoint[] getAllJoint(GameObject[] childs, string colliderName)
    {
        List<StickmanJoint> joints = new List<StickmanJoint>();
        foreach (GameObject obj in childs)
        {
            if (obj.transform.Find(colliderName) != null)
            {
                joints.Add(new StickmanJoint
                {
                    name = obj.name,
                    localPosition = obj.transform.localPosition,
                    localRotation = obj.transform.localRotation
                });
            }
        }
        return joints.ToArray();
    }

    // Puts each part of gameObject with a joint's name into that joint's pose.
    public static void applyJoints(GameObject gameObject, StickmanJoint[] joints)
    {
        GameObject[] childs = SybeViaFunc.getAllChildren(gameObject);
        foreach (StickmanJoint joint in joints)
        {
            foreach (GameObject obj in childs)
            {
                if (obj.name.Equals(joint.name))
                {
                    obj.transform.localPosition = joint.localPosition;
                    obj.transform.localRotation = joint.localRotation;
                }
            }
        }
    }
}
