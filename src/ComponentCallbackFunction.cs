/*
 * Decides whether a callback component should react to a collider by matching the collider's
 * transforms and their tags against the component's ignore and accept lists. If any ignore list is
 * set, the accept lists are not consulted.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ComponentCallbackFunction
{
    public static bool isInvokable(ColliderCallbackInterface callbackComponent, Collider2D coll)
    {
        Transform[] ignoreTransforms = callbackComponent.ignoreTransforms;
        Transform[] acceptTransforms = callbackComponent.acceptTransforms;
        string[] ignoreTags = callbackComponent.ignoreTags;
        string[] acceptTags = callbackComponent.acceptTags;
        // With affectToParent, the transforms to test come from SybeViaFunc.getParents. Otherwise
        // only the collider's own transform is tested.
        Transform[] transforms = callbackComponent.affectToParent ? SybeViaFunc.getParents(coll.transform) : new Transform[] { coll.transform };
        string[] tags = getTags(transforms);
        // For example, with ignoreTags ["Player"] and acceptTags ["Enemy"], a collider tagged
        // "Enemy" returns true. A collider tagged "Wall" also returns true, because acceptTags is
        // never checked here.
        bool hasIgnoreRules = (ignoreTransforms != null && ignoreTransforms.Length > 0) || (ignoreTags != null && ignoreTags.Length > 0);
        if (hasIgnoreRules)
        {
            if (ignoreTransforms != null && ignoreTransforms.Length > 0 && isCollide(ignoreTransforms, transforms))
                return false;
            if (ignoreTags != null && ignoreTags.Length > 0 && isExist(tags, ignoreTags))
                return false;
            // Passing every ignore rule is enough to accept.
            return true;
        }
        else
        {
            bool hasAcceptTransforms = acceptTransforms != null && acceptTransforms.Length > 0;
            bool hasAcceptTags = acceptTags != null && acceptTags.Length > 0;
            if (hasAcceptTransforms && isCollide(acceptTransforms, transforms))
                return true;
            if (hasAcceptTags && isExist(tags, acceptTags))
                return true;

            // With no rules of either kind, every collider is accepted.
            if (!hasAcceptTransforms && !hasAcceptTags)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Matching is by reference equality. A null array on either side gives false.
    /// </summary>
    public static bool isCollide(Transform[] list1, Transform[] list2)
    {
        if (list1 == null || list2 == null)
            return false;
        foreach (var i in list1)
        {
            foreach (var j in list2)
            {
                if (i == j)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Empty tags are dropped, so the result can be shorter than the input.
    /// </summary>
    public static string[] getTags(Transform[] transforms)
    {
        List<string> tags = new List<string>();
        foreach(var transform in transforms)
        {
            if (transform.tag != null && transform.tag.Length > 0)
                tags.Add(transform.tag);
        }
        return tags.ToArray();
    }

    public static bool isExist(string tag,Transform[] list)
    {
        // A null, empty or whitespace-only tag never matches.
        if (list == null || tag == null || tag.Trim().Length == 0)
            return false;
        foreach (var t in list)
        {
            if (t.tag.Equals(tag))
                return true;
        }
        return false;
    }

    public static bool isExist(string tag, string[] list)
    {
        if (list == null || tag == null || tag.Trim().Length == 0)
            return false;
        foreach (var t in list)
        {
            if (t.Equals(tag))
                return true;
        }
        return false;
    }

    /// <summary>
    /// The result is true if any one tag appears in the list.
    /// </summary>
    public static bool isExist(string[] tags, string[] list)
    {
        foreach (var t in tags)
        {
            if (isExist(t, list))
                return true;
        }
        return false;
    }
}
