/*
 * Runs actions queued in GlobalFunction.ExecuteOnMainThread from Update, on Unity's main thread;
 * Init creates one instance that persists across scene loads.
 */
using System;
using UnityEngine;

public class ExecuteOnMainThreadController : MonoBehaviour
{
    public static ExecuteOnMainThreadController i;


    public static void Init()
    {
        // Repeat calls keep the existing instance.
        if (i != null) return;

        i = new GameObject("ExecuteOnMainThread").AddComponent<ExecuteOnMainThreadController>();
        DontDestroyOnLoad(i.gameObject);
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Drains the whole queue each frame and skips nulls; exceptions are logged, so one
        // failing action does not stop the rest.
        while (GlobalFunction.ExecuteOnMainThread.Count > 0)
        {
            Action actionToExecute = GlobalFunction.ExecuteOnMainThread.Dequeue();
            if (actionToExecute != null)
            {
                try
                {
                    actionToExecute();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
