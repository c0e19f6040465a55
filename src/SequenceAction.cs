/*
 * Runs queued actions on the main loop: any code can enqueue through the static addAction, and
 * whichever active instance next reaches Awake, Start, FixedUpdate, Update or LateUpdate drains
 * the shared queue. At least one enabled instance must exist for queued actions to run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SequenceAction : MonoBehaviour {

    public bool UpdateOnAwake = true;
    public bool UpdateOnStart = true;
    /// <summary>
    /// Shared by every instance; haveAction lets each callback return quickly when nothing is
    /// queued.
    /// </summary>
    static List<Action> actions = new List<Action>();
    static bool haveAction = false;
    void Awake()
    {
        if (UpdateOnAwake)
        {
            UpdateAction();
        }
    }

    void Start()
    {
        if (UpdateOnStart)
        {
            UpdateAction();
        }
    }

    void FixedUpdate()
    {
        UpdateAction();
    }

    void Update()
    {
        UpdateAction();
    }

    void LateUpdate()
    {
        UpdateAction();
    }

    void UpdateAction()
    {
        if (!haveAction)
            return;

        // The queue is copied and cleared before invoking, so actions enqueued during the loop
        // wait for the next callback. If an action throws, the rest of that snapshot is dropped.
        haveAction = false;
        Action[] temp = actions.ToArray();
        actions.Clear();
        for (int i = 0; i < temp.Length; i ++)
        {
            temp[i].Invoke();
        }
    }
    public static void addAction(Action action) { 
        actions.Add(action);
        haveAction = true;
    }

    public static void clearAll()
    {
        actions.Clear();
        haveAction = false;
    }
}
