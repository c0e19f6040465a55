// Stand-in for the Spine runtime (Spine.Unity): the data asset (holding the skeleton data itself,
// nothing is read from exported files), SkeletonRenderer, SkeletonAnimation, whose Update advances
// its animation state by the frame's time (scaled or not, times timeScale) and which starts
// AnimationName on track 0 when its state is first made, and SkeletonGraphic, which keeps state only.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        readonly SkeletonData skeletonData = new SkeletonData();

        public SkeletonData GetSkeletonData(bool quiet) => skeletonData;
    }

    /// <summary>Named by MeshGeneratorBuffers only; no mesh is built.</summary>
    public class MeshGenerator { }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;

        public Skeleton Skeleton => skeleton ??= skeletonDataAsset ? new Skeleton(skeletonDataAsset.GetSkeletonData(false)) : null;
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public string AnimationName;
        public bool loop;
        public float timeScale = 1;
        public bool UseTimeScale = true;
        AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state != null || Skeleton == null) return state;
                state = new AnimationState(Skeleton.Data);
                if (!string.IsNullOrEmpty(AnimationName)) state.SetAnimation(0, AnimationName, loop);
                return state;
            }
        }

        void Update() => AnimationState?.Update((UseTimeScale ? Time.deltaTime : Time.unscaledDeltaTime) * timeScale);
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        Skeleton skeleton;
        AnimationState state;

        public Skeleton Skeleton => skeleton ??= skeletonDataAsset ? new Skeleton(skeletonDataAsset.GetSkeletonData(false)) : null;
        public AnimationState AnimationState => state ??= Skeleton != null ? new AnimationState(Skeleton.Data) : null;
    }
}
