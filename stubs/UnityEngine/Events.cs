// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with persistent listeners (as a
// scene or prefab holds them; cloned with the object, targets remapped) and runtime listeners
// (AddListener; not cloned). Invoke calls the persistent listeners, then the runtime ones; as in
// Unity, a listener whose target object was destroyed is skipped and an exception goes to the caller.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>A persistent call; hasArgument: called with its own stored argument, not the event's.</summary>
        internal readonly List<(Delegate call, bool hasArgument, object argument)> persistent = new List<(Delegate, bool, object)>();
        readonly List<Delegate> runtime = new List<Delegate>();

        internal void CopyPersistent(UnityEventBase from, Dictionary<Object, Object> map)
        {
            persistent.Clear();
            foreach (var (d, has, arg) in from.persistent)
                persistent.Add((d.Target is Object o && map.TryGetValue(o, out Object to) ? Delegate.CreateDelegate(d.GetType(), to, d.Method) : d,
                    has, arg is Object a && map.TryGetValue(a, out Object b) ? b : arg));
        }

        internal void AddPersistent(Delegate call, bool hasArgument, object argument)
        {
            if (!(call.Target is Object)) throw new ArgumentException("A persistent listener needs a UnityEngine.Object target, as a scene saves it.");
            persistent.Add((call, hasArgument, argument));
        }

        protected void AddCall(Delegate call) => runtime.Add(call);
        protected void RemoveCall(Delegate call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();

        static bool AllowInvoke(Delegate d) => !(d.Target is Object o) || o;

        /// <summary>Calls every listener in order; typed calls the event's own arguments.</summary>
        protected void InvokeAll(Action<Delegate> typed)
        {
            foreach (var (d, has, arg) in persistent.ToArray())
            {
                if (!AllowInvoke(d)) continue;
                if (!has) { typed(d); continue; }
                try { d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (Delegate d in runtime.ToArray())
                if (AllowInvoke(d)) typed(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>Wires listeners as a scene or prefab saves them (the target must be a UnityEngine.Object).</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.AddPersistent(call, false, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => unityEvent.AddPersistent(call, false, null);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => unityEvent.AddPersistent(call, true, null);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => unityEvent.AddPersistent(call, true, argument);
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => unityEvent.AddPersistent(call, true, argument);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object => unityEvent.AddPersistent(call, true, argument);
    }
}
