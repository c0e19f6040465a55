/*
 * Static helpers for scene objects: finding the canvas with the highest sorting order, copying a
 * component's public members by reflection, spawning a Resources prefab under that canvas, walking
 * up the parent chain, and attaching EventTrigger callbacks. The IEnumerator methods only delay an
 * action and must be started with StartCoroutine on some MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class FuncGO 
{
    public static Canvas topCanvas()
    {
        // Last() throws when the scene contains no Canvas.
        return UnityEngine.Object.FindObjectsOfType<Canvas>().OrderBy((Canvas cv) => { return cv.sortingOrder; }).Last();
    }
    
    public static T CopyComponent<T>(this T original, T destination) where T : Component
    {
        // Reflects over the runtime type of original, so members declared on a subclass are copied
        // as well.
        var type = original.GetType();

        // GetFields with no flags returns only public fields, so private serialized state is not
        // copied.
        var fields = type.GetFields();
        foreach (var field in fields)
        {
            field.SetValue(destination, field.GetValue(original));
        }

        foreach (var propertyInfo in type.GetProperties())
        {
            // Properties lacking either a getter or a setter are skipped.
            if (propertyInfo.CanWrite && propertyInfo.CanRead)
            {
                propertyInfo.SetValue(destination, propertyInfo.GetValue(original, null), null);
            }
        }
        return destination;
    }

    public static T InstantiatePopup<T>(string resourceName) where T : UnityEngine.Object
    {
        Canvas canvas = UnityEngine.Object.FindObjectsOfType<Canvas>().OrderBy((Canvas c) => { return c.sortingOrder; }).LastOrDefault();
        // Passing false keeps the prefab's local position and scale relative to the canvas rather
        // than preserving world placement.
        return UnityEngine.Object.Instantiate<T>(Resources.Load<T>(resourceName), canvas.transform, false);
    }

    /// <summary>
    /// Returns the start transform first, then each ancestor upward; for C under B under A this
    /// gives [C, B, A], and with clampType present on B it gives [C, B], because the ancestor
    /// carrying the component is included before stopping. The start transform itself is never
    /// tested against clampType.
    /// </summary>
    public static Transform[] getParents(Transform transform, Type clampType = null)
    {
       
        List<Transform> nodes = new List<Transform>();

        Transform currentTransform = transform;
        nodes.Add(currentTransform);

        while (currentTransform.parent != null)
        {
            nodes.Add(currentTransform.parent);
            if (clampType != null && currentTransform.parent.gameObject.GetComponent(clampType) != null)
            {
                return nodes.ToArray();
            }
            currentTransform = currentTransform.parent;
        }
        return nodes.ToArray();
    }

    public static void addEventTrigger (Transform transform,EventTriggerType type, Action action)
    {
        // Reuses an existing EventTrigger, so repeated calls add entries to one component instead
        // of stacking components.
        EventTrigger trigger = transform.GetComponent<EventTrigger>();
        if(trigger == null)
        {
            trigger = transform.gameObject.AddComponent<EventTrigger>();
        }
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        // The event data is discarded; the callback only sees that the event fired.
        entry.callback.AddListener((eventData) =>
        {
            action.Invoke();
        });
        trigger.triggers.Add(entry);
    }

    public static IEnumerator JumpFrame(System.Action action, int Frames)
    {
        // Waits one frame per iteration; a Frames value of zero or less runs the action on the
        // first step.
        for (int i = 0; i < Frames; i++)
        {
            yield return null;
        }
        action();
    }

    public static IEnumerator delayCoroutine(System.Action action, float delay)
    {
        // Scaled time, so the delay never finishes while Time.timeScale is 0; the realtime variant
        // below is unaffected by timeScale.
        yield return new WaitForSeconds(delay);
        action();
    }
    public static IEnumerator delayCoroutineRealtime(System.Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }


    public static IEnumerator WaitCoroutine(Func<bool> condition, System.Action action)
    {
        // WaitUntil re-evaluates the condition once per frame.
        yield return new WaitUntil(condition);
        action();
    }
}
