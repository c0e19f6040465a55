/*
 * Only holds a SkeletonBone reference; its Start does nothing.
 */
using UnityEngine;

public class UnityBoneFolower : MonoBehaviour
{
    public SkeletonBone SkeletonBone;

    void Start()
    {

    }
}
