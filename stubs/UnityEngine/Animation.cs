// Stand-in for the Unity engine (UnityEngine): Animator (parameters only), the legacy Animation with
// its AnimationStates (which play, their time, layer, speed and weight; time runs with Time.time,
// a clip that does not loop ends after its length and queued clips then start; the default clip
// plays automatically), and ParticleSystem
// (playing state and module settings). Nothing is posed or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A parameter that was never set reads as false with no message here, whereas Unity's
        /// Animator logs a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>No controller consumes it: a trigger stays set.</summary>
        public void SetTrigger(string name) => bools[name] = true;
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool playing;
        float timeValue;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public int layer;
        public float speed = 1, weight;
        public WrapMode wrapMode;

        public bool enabled { get { owner.Sync(); return playing; } set { owner.Sync(); playing = value; } }
        public float time { get { owner.Sync(); return timeValue; } set { owner.Sync(); timeValue = value; } }
        internal float rawTime { get => timeValue; set => timeValue = value; }
        public float length => Animation.Length(clip);
        /// <summary>time / length (NaN for a clip of no length, as in Unity).</summary>
        public float normalizedTime { get => time / length; set => time = value * length; }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        List<AnimationState> states;
        readonly List<string> queued = new List<string>();
        float syncedAt;

        internal static float Length(AnimationClip clip) => clip ? clip.length : 0;
        static WrapMode ClipWrapMode(AnimationClip clip) => clip ? clip.wrapMode : WrapMode.Default;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        /// <summary>The default clip plays from the start (here: once the live component is first asked about its states).</summary>
        public bool playAutomatically = true;

        List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                syncedAt = Time.time;
                states = new List<AnimationState>();
                for (int i = 0; i < m_Clips.Count; i++) states.Add(NewState(m_Clips[i], m_Names[i]));
                if (playAutomatically && m_Animation != null && !gameObject.isAsset && states.FirstOrDefault(s => s.clip == m_Animation) is AnimationState first)
                    first.playing = true;
                return states;
            }
        }

        AnimationState NewState(AnimationClip c, string name) => new AnimationState { owner = this, clip = c, name = name, wrapMode = ClipWrapMode(c) };

        /// <summary>Moves the playing states on by the game time passed since the last look.</summary>
        internal void Sync()
        {
            float dt = Time.time - syncedAt;
            syncedAt = Time.time;
            if (states == null || !isActiveAndEnabled) return;
            foreach (AnimationState s in states.Where(s => s.playing && dt > 0))
            {
                s.rawTime += dt * s.speed;
                bool ends = s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once;
                if (ends && (s.speed > 0 && s.rawTime >= s.length || s.speed < 0 && s.rawTime <= 0)) StopState(s);
            }
            while (queued.Count > 0 && !states.Any(s => s.playing)) StartQueued(queued[0]);
        }

        void StartQueued(string name)
        {
            queued.Remove(name);
            AnimationState s = this[name];
            if (s == null) return;
            s.rawTime = 0;
            s.playing = true;
            s.weight = 1;
        }

        static void StopState(AnimationState s)
        {
            s.playing = false;
            s.rawTime = 0;
        }

        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);

        public bool IsPlaying(string name) => this[name]?.enabled ?? false;

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_Clips.Add(clip);
            m_Names.Add(newName);
            States.Add(NewState(clip, newName));
        }

        public void RemoveClip(string clipName)
        {
            int i = m_Names.IndexOf(clipName);
            if (i < 0) return;
            m_Clips.RemoveAt(i);
            m_Names.RemoveAt(i);
            States.RemoveAll(s => s.name == clipName);
        }

        /// <summary>Plays the state at full weight and stops the others of its layer; a state already
        /// playing is not rewound.</summary>
        public bool Play(string animation)
        {
            Sync();
            AnimationState s = this[animation];
            if (s == null)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState other in States.Where(o => o != s && o.layer == s.layer && o.playing)) StopState(other);
            s.playing = true;
            s.weight = 1;
            return true;
        }

        /// <summary>
        /// Unity's PlayQueued returns a new AnimationState copied from the named one and plays that
        /// copy; here nothing is returned, and the named state itself is restarted from zero when
        /// its turn comes.
        /// </summary>
        public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            Sync();
            if (queue == QueueMode.PlayNow) StartQueued(animation);
            else queued.Add(animation);
            Sync();
        }

        public void Stop()
        {
            Sync();
            queued.Clear();
            foreach (AnimationState s in States) StopState(s);
        }

        public void Stop(string name)
        {
            Sync();
            queued.RemoveAll(q => q == name);
            if (this[name] is AnimationState s) StopState(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in States) s.time = 0;
        }

        /// <summary>Poses the object at the states' current times: there is no pose to apply here.</summary>
        public void Sample() { }
    }

    /// <summary>Emits from Play for main.duration (for ever when looping) or until Stop; its particles
    /// live startLifetime after that. playOnAwake counts as a Play when the game first asks.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5, m_StartLifetime = 5, m_RateOverTime = 10;
        [SerializeField] bool m_Looping = true, m_PlayOnAwake = true, m_CollisionEnabled;
        float? startedAt, stoppedAt;

        void AwakePlay()
        {
            if (m_PlayOnAwake && startedAt == null && stoppedAt == null && gameObject.activeInHierarchy) startedAt = Time.time;
        }

        float EmitEnd => stoppedAt ?? (m_Looping ? float.PositiveInfinity : startedAt.Value + m_Duration);
        public bool isPlaying { get { AwakePlay(); return startedAt != null && stoppedAt == null && IsAlive(false); } }
        public bool IsAlive(bool withChildren = true) => Systems(withChildren).Any(ps =>
        {
            ps.AwakePlay();
            return ps.startedAt != null && Time.time < ps.EmitEnd + ps.m_StartLifetime;
        });

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.gameObject.activeInHierarchy && !ps.isPlaying)
                {
                    ps.startedAt = Time.time;
                    ps.stoppedAt = null;
                }
        }

        /// <summary>Stops emitting; the particles out already live on.</summary>
        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                ps.stoppedAt = ps.startedAt == null ? Time.time : Mathf.Min(Time.time, ps.EmitEnd);
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public CollisionModule collision => new CollisionModule(this);

        /// <summary>
        /// Only a constant is kept, whereas Unity's MinMaxCurve can also hold curves or a random
        /// range between two values.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// The duration can be set at any time here, whereas Unity refuses the change while the
            /// system is playing and logs an error.
            /// </summary>
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public MinMaxCurve startLifetime { get => ps.m_StartLifetime; set => ps.m_StartLifetime = value.constant; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value.constant; }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_CollisionEnabled; set => ps.m_CollisionEnabled = value; }
        }
    }
}
