/*
 * Delegates and interfaces through which Unity components expose a Spine skeleton, its data asset,
 * renderer and animation state, plus hooks into bone updates and mesh generation.
 */
namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    /// <summary>
    /// Passed to MeshGeneratorDelegate by value: reassigning a field inside a handler does not
    /// reach the caller, but writes into the arrays do. vertexCount is stored separately from the
    /// arrays' lengths.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public interface ISkeletonAnimation
    {
        /// <summary>
        /// All three bone update events share one delegate type, and each handler receives the
        /// animated component itself.
        /// </summary>
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }

    /// <summary>
    /// Through these, a component can point at another object that owns the skeleton, data asset or
    /// renderer.
    /// </summary>
    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }
}
