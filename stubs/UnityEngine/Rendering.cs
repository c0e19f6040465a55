// Stand-in for the Unity engine (UnityEngine): cameras, renderers and other rendering components
// (state only, nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera: screen and world points convert through its transform, orthographicSize, rect and the Screen size.</summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public float orthographicSize = 5;
        /// <summary>The viewport on the screen, in fractions of it.</summary>
        public Rect rect = new Rect(0, 0, 1, 1);

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect => pixelRect.width / pixelRect.height;

        /// <summary>z of the point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            var local = new Vector3(((position.x - r.x) / r.width * 2 - 1) * orthographicSize * aspect, ((position.y - r.y) / r.height * 2 - 1) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;
        /// <summary>This renderer's own copy of sharedMaterial, made on first use and used from then on.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial != null) { sharedMaterial = Instantiate(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, value);
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public sealed class TrailRenderer : Renderer
    {
        public Gradient colorGradient = new Gradient();
        /// <summary>Removes the trail's points: none are kept, since nothing is drawn.</summary>
        public void Clear() { }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1;
    }

    /// <summary>A bone of a humanoid avatar's skeleton description.</summary>
    [System.Serializable]
    public struct SkeletonBone { }

    /// <summary>A blank clip: its length and wrap mode only (a placeholder loaded from Resources has length 0).</summary>
    public sealed class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
    }
}
