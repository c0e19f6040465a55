// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with persistent listeners (as a
// scene or prefab holds them; cloned with the object) and runtime listeners (AddListener).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>();

        internal void CopyPersistent(UnityEventBase from, Dictionary<Object, Object> map)
        {
            persistent.Clear();
            foreach (Delegate d in from.persistent)
                persistent.Add(d.Target is Object o && map.TryGetValue(o, out Object to) ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d);
        }
    }
}
