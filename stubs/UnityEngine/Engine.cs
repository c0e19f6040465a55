// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives. It keeps the
// scene's objects, calls the MonoBehaviour messages in Unity's order (Awake/OnEnable when created or
// activated, Start before the first Update, FixedUpdate/Update/LateUpdate each frame, OnDisable/
// OnDestroy), runs coroutines and Invoke calls, destroys objects at the end of the frame, moves Time,
// and loads scenes through builders that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static int suspendLifecycle, buildingAsset;
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static float fixedAccumulator;
        internal static bool inFixedUpdate;

        /// <summary>Exceptions thrown by the game's code during callbacks (Unity logs them and goes on).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        // ---- what the host does ----

        /// <summary>Registers the builder of a scene; its order of registration is its build index.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sceneBuilders[name] = build;
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
        }

        internal static string SceneName(int buildIndex) => buildIndex >= 0 && buildIndex < buildOrder.Count ? buildOrder[buildIndex] : null;
        internal static int BuildIndex(string name) => buildOrder.IndexOf(name);

        /// <summary>Builds a prefab (an asset: no messages run on it) and registers it for Resources.Load.</summary>
        public static GameObject Prefab(string path, Action<GameObject> build = null)
        {
            buildingAsset++;
            try
            {
                var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                build?.Invoke(go);
                Resources.Register(path, go);
                return go;
            }
            finally { buildingAsset--; }
        }

        /// <summary>Creates objects as a loaded scene holds them: messages run once the whole build is done.</summary>
        public static void Build(Action build)
        {
            suspendLifecycle++;
            try { build(); }
            finally { suspendLifecycle--; }
            foreach (Transform root in roots.ToArray()) Refresh(root.gameObject);
        }

        /// <summary>Advances one frame by dt seconds of real time.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.time += Time.deltaTime;
            if (pendingScene != null) LoadPendingScene();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            // No Time.maximumDeltaTime cap here: a long dt moves deltaTime by its full size and
            // runs every FixedUpdate step that fits, where Unity clamps a frame's deltaTime, and
            // the fixed steps it catches up, to that maximum.
            while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                try
                {
                    CallAll("FixedUpdate");
                }
                finally { inFixedUpdate = false; }
            }
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(y => !(y is WaitForEndOfFrame));
            CallAll("LateUpdate");
            ResumeCoroutines(y => y is WaitForEndOfFrame);
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToArray())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames of dt seconds until the given real time has passed.</summary>
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        /// <summary>Destroys every object and forgets scenes, prefabs and time (between tests).</summary>
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray()) if (!root.gameObject.isAsset) DestroyNow(root.gameObject);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            sceneBuilders.Clear();
            buildOrder.Clear();
            exceptions.Clear();
            pendingScene = null;
            fixedAccumulator = 0;
            Resources.Clear();
            Input.Clear();
            Time.Reset();
            SceneManager.active = default;
        }

        // ---- objects ----

        internal static void AddRoot(GameObject go) => roots.Add(go.transform);
        internal static void RemoveRoot(GameObject go) => roots.Remove(go.transform);
        internal static void ReplaceRoot(Transform old, Transform t) { int i = roots.IndexOf(old); if (i >= 0) roots[i] = t; }
        internal static List<Transform> RootTransforms(Transform t) => roots;

        internal static List<GameObject> SceneObjects() =>
            roots.Where(r => !r.gameObject.isAsset).ToArray().SelectMany(r => r.Walk(true)).Select(t => t.gameObject).ToList();

        internal static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(r => r.Walk(true)).Select(t => t.gameObject);

        /// <summary>Brings a component's or a hierarchy's messages in line with its state.</summary>
        internal static void Refresh(Object o)
        {
            if (suspendLifecycle > 0 || !o) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.Walk(true).ToArray())
                    foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) RefreshBehaviour(b);
            }
            else if (o is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && !b.gameObject.isAsset && b.gameObject.activeInHierarchy;

        static void RefreshBehaviour(MonoBehaviour b)
        {
            if (Live(b) && !b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                CallMessage(b, "Awake");
            }
            bool on = Live(b) && b.enabled;
            if (on && !b.enabledNotified)
            {
                b.enabledNotified = true;
                CallMessage(b, "OnEnable");
            }
            else if (!on && b.enabledNotified)
            {
                b.enabledNotified = false;
                CallMessage(b, "OnDisable");
            }
            if (!b.destroyed && !b.gameObject.activeInHierarchy) StopCoroutines(b, c => true);
        }

        internal static void ScheduleDestroy(Object obj, float at) => pendingDestroy.Add((obj, at));

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            obj.OnDestroyed();
            obj.destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            var all = go.transform.Walk(true).ToList();
            var scripts = all.SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in scripts.Where(b => b.enabledNotified)) { b.enabledNotified = false; CallMessage(b, "OnDisable"); }
            foreach (var b in scripts.Where(b => b.awoken)) CallMessage(b, "OnDestroy");
            if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            else roots.Remove(go.transform);
            foreach (Transform t in all)
            {
                foreach (Component c in t.gameObject.components) Forget(c);
                t.gameObject.destroyed = true;
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            if (c is MonoBehaviour b)
            {
                if (b.enabledNotified) { b.enabledNotified = false; CallMessage(b, "OnDisable"); }
                if (b.awoken) CallMessage(b, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            StopCoroutines(b, x => true);
            invokes.RemoveAll(i => i.owner == (object)b);
        }

        // ---- messages ----

        static MethodInfo FindMessage(Type type, string name, bool withArgument)
        {
            if (messageCache.TryGetValue((type, name + withArgument), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length == (withArgument ? 1 : 0) ? 0 : 1).FirstOrDefault();
            return messageCache[(type, name + withArgument)] = m;
        }

        /// <summary>Calls a message method (any visibility) if the object has one; an IEnumerator result runs as a coroutine.</summary>
        internal static bool CallMessage(Object target, string name, object argument = null)
        {
            MethodInfo m = FindMessage(target.GetType(), name, argument != null);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { argument ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        static void CallAll(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabledNotified && !b.destroyed) CallMessage(b, message);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = behaviours.Where(b => !b.started && b.enabledNotified && !b.destroyed).ToArray();
                if (due.Length == 0) return;
                foreach (var b in due)
                    if (!b.started && b.enabledNotified && !b.destroyed)
                    {
                        b.started = true;
                        CallMessage(b, "Start");
                    }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) => invokes.Add((owner, method, Time.time + time, repeat));
        internal static void CancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == (object)owner);

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.at > Time.time) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                if (i.repeat > 0) invokes.Add((i.owner, i.method, i.at + i.repeat, i.repeat));
                if (!CallMessage(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingFor = y;
                c.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void ResumeCoroutines(Func<object, bool> phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || !phase(c.waitingFor)) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                bool ready;
                try
                {
                    ready = c.waitingFor switch
                    {
                        WaitForEndOfFrame _ => true,
                        WaitForSeconds _ => Time.time >= c.resumeAt && Time.frameCount > c.yieldFrame,
                        CustomYieldInstruction wait => !wait.keepWaiting,
                        Coroutine other => other.done,
                        _ => Time.frameCount > c.yieldFrame,
                    };
                }
                catch (Exception e) { Report(e); Finish(c); continue; }
                if (ready) Advance(c);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name) => pendingScene = name;

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (Transform root in roots.ToArray())
                if (!root.gameObject.isAsset && !root.gameObject.dontDestroyOnLoad) DestroyNow(root.gameObject);
            pendingDestroy.RemoveAll(d => !d.obj);
            SceneManager.active = new Scene(name, BuildIndex(name));
            // A name with no builder still destroys the current scene's objects and gives an empty
            // scene here, unlike Unity, which logs an error and keeps the current scene when asked
            // for a scene that is not in the build.
            if (sceneBuilders.TryGetValue(name, out Action build)) Build(build);
            else Debug.Log("Scene '" + name + "' is not registered with the host: it loads empty.");
        }
    }

    public static class Time
    {
        static float fixedStep = 0.02f, deltaValue;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, unlike Unity, where time read
        /// during FixedUpdate gives Time.fixedTime.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get => Engine.inFixedUpdate ? fixedStep : deltaValue; internal set => deltaValue = value; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Moves only by the dt that the host passes to Engine.Step, unlike Unity, where it follows
        /// the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = value; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = deltaValue = 0;
            fixedStep = 0.02f;
            timeScale = 1;
            frameCount = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        /// <summary>The scene loads at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(sceneName);
        /// <summary>
        /// Both overloads ignore the mode, so Additive also replaces the current scene here, unlike
        /// Unity, where Additive keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(Engine.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex);
        internal static Scene SceneOf(GameObject go) => go.transform.root.gameObject.dontDestroyOnLoad ? new Scene("DontDestroyOnLoad", -1) : active;
    }
}
