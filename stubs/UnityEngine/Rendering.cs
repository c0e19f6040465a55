// Stand-in for the Unity engine (UnityEngine): cameras, renderers and other rendering components
using System.Linq;
// (state only, nothing is drawn).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public sealed class AnimationClip : Object { }
}
