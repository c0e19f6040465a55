// Stand-in for the Unity engine (UnityEngine): 2D physics. Bodies, colliders and joints keep the state
// the game sets; queries (RaycastAll, OverlapCircleAll, Collider2D.OverlapPoint) answer from the collider
// shapes of the scene's active objects in world space. Nothing is simulated: a body does not move by its
// velocity. Contacts are delivered by the host as the physics engine would, through Physics2D.Collide
// and Physics2D.Trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] Vector2 m_Velocity;
        [SerializeField] RigidbodyType2D m_BodyType;
        public float angularVelocity, mass = 1, gravityScale = 1;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; angularVelocity = 0; } }
        }
        public Vector2 velocity { get => m_Velocity; set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; } }

        /// <summary>Force mode: the force acts for one fixed step (dv = F dt / m); impulse: dv = J / m. Dynamic bodies only.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            Vector2 dv = force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) dv.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) dv.y = 0;
            m_Velocity += dv;
        }

        /// <summary>The force is given in the body's frame (its rotation, not its scale).</summary>
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.rotation * relativeForce, mode);

        /// <summary>Angular velocity in degrees per second changes by torque (dt) / inertia.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            float i = inertia;
            if (m_BodyType != RigidbodyType2D.Dynamic || i <= 0 || (constraints & RigidbodyConstraints2D.FreezeRotation) != 0) return;
            angularVelocity += torque / i * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) * Mathf.Rad2Deg;
        }

        // The mass is spread over the attached colliders by their area, as with equal densities.
        Collider2D[] Shapes => transform.GetComponentsInChildren<Collider2D>().Where(c => c.attachedRigidbody == this && c.enabled).ToArray();

        Vector2 WorldCenterOfMass
        {
            get
            {
                var shapes = Shapes;
                float area = shapes.Sum(c => c.Area);
                return area > 0 ? shapes.Aggregate(Vector2.zero, (s, c) => s + c.Center * c.Area) / area : (Vector2)transform.position;
            }
        }

        /// <summary>In the body's own frame (its position and rotation, not its scale).</summary>
        public Vector2 centerOfMass => Quaternion.Inverse(transform.rotation) * ((Vector3)WorldCenterOfMass - transform.position);

        /// <summary>About the center of mass; 0 (no turning) without colliders.</summary>
        public float inertia
        {
            get
            {
                var shapes = Shapes;
                float area = shapes.Sum(c => c.Area);
                Vector2 com = WorldCenterOfMass;
                return area > 0 ? shapes.Sum(c => mass * c.Area / area * (c.Spread + (c.Center - com).sqrMagnitude)) : 0;
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody => transform.GetComponentInParent<Rigidbody2D>();

        /// <summary>In the physics world: enabled, active, and its body (if any) simulated.</summary>
        internal bool InWorld => !destroyed && enabled && gameObject.activeInHierarchy && (attachedRigidbody?.simulated ?? true);

        public bool OverlapPoint(Vector2 point) => InWorld && Pieces().Any(p => p.Distance(point) <= 0);

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 ScaledSize(Vector2 size) { Vector3 s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)); }
        internal abstract float Area { get; }
        /// <summary>Moment of inertia per unit mass about the shape's own center.</summary>
        internal abstract float Spread { get; }
        /// <summary>The shape in world space as convex pieces.</summary>
        internal abstract Shape2D[] Pieces();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override float Area { get { Vector2 s = ScaledSize(size); return s.x * s.y; } }
        internal override float Spread { get { Vector2 s = ScaledSize(size); return (s.x * s.x + s.y * s.y) / 12; } }
        internal override Shape2D[] Pieces()
        {
            Vector2 h = size / 2;
            return new[] { Shape2D.Polygon(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), h, new Vector2(-h.x, h.y) }
                .Select(c => (Vector2)transform.TransformPoint(offset + c)).ToArray()) };
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override float Area => Mathf.PI * WorldRadius * WorldRadius;
        internal override float Spread => WorldRadius * WorldRadius / 2;
        internal override Shape2D[] Pieces() => new[] { Shape2D.Circle(Center, WorldRadius) };
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1);
        public CapsuleDirection2D direction;

        internal override float Area { get { Vector2 s = ScaledSize(size); float r = Math.Min(s.x, s.y) / 2; return s.x * s.y - (4 - Mathf.PI) * r * r; } }
        internal override float Spread { get { Vector2 s = ScaledSize(size); return (s.x * s.x + s.y * s.y) / 12; } }
        internal override Shape2D[] Pieces()
        {
            Vector2 s = ScaledSize(size);
            bool vertical = direction == CapsuleDirection2D.Vertical;
            float r = (vertical ? s.x : s.y) / 2, half = Math.Max(0, (vertical ? s.y : s.x) / 2 - r);
            Vector2 axis = ((Vector2)(transform.rotation * (vertical ? Vector3.up : Vector3.right))).normalized, side = new Vector2(-axis.y, axis.x) * r;
            Vector2 a = Center + axis * half, b = Center - axis * half;
            var pieces = new List<Shape2D> { Shape2D.Circle(a, r), Shape2D.Circle(b, r) };
            if (half > 0) pieces.Add(Shape2D.Polygon(new[] { a + side, b + side, b - side, a - side }));
            return pieces.ToArray();
        }
    }

    /// <summary>A convex piece of a collider in world space: a polygon, or a circle when corners is null.</summary>
    internal struct Shape2D
    {
        Vector2[] corners;
        Vector2 center;
        float radius;

        public static Shape2D Polygon(Vector2[] corners) => new Shape2D { corners = corners };
        public static Shape2D Circle(Vector2 center, float radius) => new Shape2D { center = center, radius = radius };

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        bool Contains(Vector2 p)
        {
            if (corners == null) return (p - center).sqrMagnitude <= radius * radius;
            bool pos = false, neg = false;
            for (int i = 0; i < corners.Length; i++)
            {
                float c = Cross(corners[(i + 1) % corners.Length] - corners[i], p - corners[i]);
                pos |= c > 0;
                neg |= c < 0;
            }
            return !(pos && neg);
        }

        /// <summary>0 inside, else the distance to the piece.</summary>
        public float Distance(Vector2 p)
        {
            if (Contains(p)) return 0;
            if (corners == null) return (p - center).magnitude - radius;
            float best = float.MaxValue;
            for (int i = 0; i < corners.Length; i++)
            {
                Vector2 a = corners[i], e = corners[(i + 1) % corners.Length] - a;
                float t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, e) / e.sqrMagnitude) : 0;
                best = Math.Min(best, (p - (a + e * t)).magnitude);
            }
            return best;
        }

        /// <summary>Where a ray from o along the unit vector d enters the piece; a ray that starts inside hits at 0.</summary>
        public bool Raycast(Vector2 o, Vector2 d, out float distance)
        {
            distance = float.PositiveInfinity;
            if (Contains(o)) { distance = 0; return true; }
            if (corners == null)
            {
                Vector2 m = o - center;
                float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - radius * radius);
                if (b > 0 || disc < 0) return false;
                distance = -b - (float)Math.Sqrt(disc);
                return true;
            }
            for (int i = 0; i < corners.Length; i++)
            {
                Vector2 a = corners[i], e = corners[(i + 1) % corners.Length] - a, w = a - o;
                float den = Cross(d, e);
                if (Math.Abs(den) < 1e-12f) continue;
                float t = Cross(w, e) / den, s = Cross(w, d) / den;
                if (t < 0 || s < 0 || s > 1 || t >= distance) continue;
                distance = t;
            }
            return !float.IsInfinity(distance);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from the incoming collider towards the receiving one.</summary>
        public Vector2 normal { get; internal set; }
        /// <summary>The incoming collider, as Collision2D.collider.</summary>
        public Collider2D collider { get; internal set; }
    }

    /// <summary>A collision as one side sees it: collider is the incoming one, otherCollider the receiver's.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;

        internal Collision2D(Collider2D collider, Collider2D otherCollider, ContactPoint2D[] contacts, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            rigidbody = collider.attachedRigidbody;
            this.contacts = contacts;
            this.relativeVelocity = relativeVelocity;
        }
    }

    [Serializable]
    public struct JointAngleLimits2D { public float min, max; }

    [Serializable]
    public struct JointMotor2D { }

    [RequireComponent(typeof(Rigidbody2D))]
    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    /// <summary>Anchors are in the local space of the joint's and of the connected body's transforms.</summary>
    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        [SerializeField] Vector2 m_ConnectedAnchor;
        [SerializeField] bool m_AutoConfigureConnectedAnchor = true;

        /// <summary>While auto-configured, the point of the connected body (or of the world) under the anchor.</summary>
        public Vector2 connectedAnchor
        {
            get
            {
                if (!m_AutoConfigureConnectedAnchor) return m_ConnectedAnchor;
                Vector3 world = transform.TransformPoint(anchor);
                return connectedBody != null ? connectedBody.transform.InverseTransformPoint(world) : world;
            }
            set => m_ConnectedAnchor = value;
        }

        /// <summary>Turning it off keeps the connected anchor it last computed.</summary>
        public bool autoConfigureConnectedAnchor
        {
            get => m_AutoConfigureConnectedAnchor;
            set
            {
                if (m_AutoConfigureConnectedAnchor && !value) m_ConnectedAnchor = connectedAnchor;
                m_AutoConfigureConnectedAnchor = value;
            }
        }
    }

    public sealed class FixedJoint2D : AnchoredJoint2D { public float dampingRatio, frequency; }

    public sealed class HingeJoint2D : AnchoredJoint2D
    {
        public JointAngleLimits2D limits;
        public bool useLimits, useMotor;
        public JointMotor2D motor;
    }

    public sealed class DistanceJoint2D : AnchoredJoint2D { }
    public sealed class FrictionJoint2D : AnchoredJoint2D { }
    public sealed class SliderJoint2D : AnchoredJoint2D { }
    public sealed class SpringJoint2D : AnchoredJoint2D { }
    public sealed class WheelJoint2D : AnchoredJoint2D { }
    public sealed class RelativeJoint2D : Joint2D { }
    public sealed class TargetJoint2D : Joint2D { }

    /// <summary>The project's layer names (Unity's Tags and Layers settings): the built-in ones, others named by the host.</summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly Dictionary<string, int> userLayers = new Dictionary<string, int>();

        /// <summary>-1 for a name no layer has, as in Unity.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = Array.IndexOf(names, layerName);
            return i >= 0 ? i : userLayers.TryGetValue(layerName, out int l) ? l : -1;
        }

        /// <summary>What the host does: names a user layer (8..31) as the project's settings do.</summary>
        public static void SetLayerName(int layer, string layerName) => userLayers[layerName] = layer;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) ignored.Add(Pair(collider1, collider2));
            else ignored.Remove(Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => ignored.Contains(Pair(collider1, collider2));

        // ---- queries: the colliders of active objects in the physics world whose layer is in the mask ----

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.InWorld && (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>Every collider the ray meets within distance, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            if (d == Vector2.zero) return new RaycastHit2D[0];
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                RaycastHit2D best = default;
                best.distance = float.PositiveInfinity;
                foreach (Shape2D p in c.Pieces())
                    if (p.Raycast(origin, d, out float t) && t <= distance && t < best.distance)
                        best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
                if (best.collider != null) hits.Add(best);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => c.Pieces().Any(p => p.Distance(point) <= radius)).ToArray();

        // ---- what the host does: deliver contacts and joint breaks as the physics engine would ----

        static bool CanTouch(Collider2D a, Collider2D b) => a.InWorld && b.InWorld && !GetIgnoreCollision(a, b)
            && (a.attachedRigidbody == null || a.attachedRigidbody != b.attachedRigidbody);

        static bool Dynamic(Collider2D c) => c.attachedRigidbody?.bodyType == RigidbodyType2D.Dynamic;

        /// <summary>Calls the message on the scripts of the collider's object and of its body's object.</summary>
        static void Send(Collider2D receiver, string message, object argument)
        {
            GameObject own = receiver.gameObject, body = receiver.attachedRigidbody?.gameObject;
            foreach (GameObject go in body != null && body != own ? new[] { own, body } : new[] { own })
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Engine.CallMessage(b, message, argument);
        }

        /// <summary>
        /// Two solid colliders touch (phase "Enter", "Stay" or "Exit"): OnCollision{phase}2D reaches both
        /// sides. point is the contact in world space; normal and relativeVelocity are as a sees them
        /// (normal from b towards a, relativeVelocity = b's velocity minus a's); b gets them negated.
        /// Returns false, sending nothing, where the engine would not collide them (a trigger, disabled,
        /// ignored, same body, no dynamic body).
        /// </summary>
        public static bool Collide(Collider2D a, Collider2D b, Vector2 point, Vector2 normal, Vector2 relativeVelocity, string phase = "Enter")
        {
            bool exit = phase == "Exit";
            if (a.isTrigger || b.isTrigger || !exit && (!CanTouch(a, b) || !Dynamic(a) && !Dynamic(b))) return false;
            ContactPoint2D[] Contact(Collider2D incoming, Vector2 n) =>
                exit ? new ContactPoint2D[0] : new[] { new ContactPoint2D { point = point, normal = n, collider = incoming } };
            var forA = new Collision2D(b, a, Contact(b, normal), relativeVelocity);
            var forB = new Collision2D(a, b, Contact(a, -normal), -relativeVelocity);
            Send(a, "OnCollision" + phase + "2D", forA);
            Send(b, "OnCollision" + phase + "2D", forB);
            return true;
        }

        /// <summary>A trigger overlaps another collider: OnTrigger{phase}2D reaches both sides with the other collider.</summary>
        public static bool Trigger(Collider2D a, Collider2D b, string phase = "Enter")
        {
            if (!a.isTrigger && !b.isTrigger) return false;
            if (phase != "Exit" && (!CanTouch(a, b) || a.attachedRigidbody == null && b.attachedRigidbody == null)) return false;
            Send(a, "OnTrigger" + phase + "2D", b);
            Send(b, "OnTrigger" + phase + "2D", a);
            return true;
        }
    }
}
