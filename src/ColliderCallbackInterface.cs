/*
 * Holds the tag and transform filter lists read by ComponentCallbackFunction.isInvokable for the
 * collision and trigger callback components.
 */
using UnityEngine;

public class ColliderCallbackInterface : MonoBehaviour
{
    public string[] ignoreTags;
    public string[] acceptTags;
    public Transform[] ignoreTransforms;
    public Transform[] acceptTransforms;
    public bool affectToParent;
}
