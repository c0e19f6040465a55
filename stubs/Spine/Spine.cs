// Stand-in for the Spine runtime (Spine): skeleton data holding named animations with their
// durations, the skeleton, and the animation state. The state keeps one entry per track:
// SetAnimation raises End for the entry it replaces and Start for the new one, and Update raises
// Complete each time an entry's time passes the end of its animation (once when it does not loop).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string name;
        public float Duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.Duration = duration;
        }
    }

    public class SkeletonData
    {
        public readonly List<Animation> animations = new List<Animation>();

        public Animation FindAnimation(string animationName) => animations.Find(a => a.name == animationName);
    }

    public class Skeleton
    {
        public SkeletonData Data;

        public Skeleton(SkeletonData data) { this.Data = data ?? throw new ArgumentNullException(nameof(data)); }
    }

    public class Event { }

    public class AtlasPage { }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        internal bool completed;
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start, End, Complete;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry old = tracks[trackIndex];
            var entry = new TrackEntry { Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            if (old != null) End?.Invoke(old);
            Start?.Invoke(entry);
            return entry;
        }

        public void Update(float delta)
        {
            if (delta <= 0) return;
            foreach (TrackEntry entry in tracks.ToArray())
            {
                if (entry == null) continue;
                float before = entry.TrackTime, duration = entry.Animation.Duration;
                entry.TrackTime += delta;
                bool complete = entry.Loop
                    ? duration <= 0 || Math.Floor(entry.TrackTime / duration) > Math.Floor(before / duration)
                    : !entry.completed && entry.TrackTime >= duration;
                if (!complete) continue;
                entry.completed = true;
                Complete?.Invoke(entry);
            }
        }
    }
}
