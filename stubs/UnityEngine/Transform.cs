// Stand-in for the Unity engine (UnityEngine): Transform hierarchy with local/world position,
// rotation and scale, and RectTransform (anchors, pivot, sizeDelta, rect).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public bool hasChanged { get; set; } = true;

        internal void TakeOver(Transform old)
        {
            parentValue = old.parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
            else Engine.ReplaceRoot(old, this);
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentValue = this;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
        }

        public virtual Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value; hasChanged = true; } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get => parentValue != null ? parentValue.TransformPoint(localPosition) : localPosition;
            set => localPosition = parentValue != null ? parentValue.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => parentValue != null ? parentValue.rotation * m_LocalRotation : m_LocalRotation;
            set => localRotation = parentValue != null ? Quaternion.Inverse(parentValue.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Scale is multiplied per axis with the parents' scale and rotation is ignored, so it can
        /// differ from Unity when a non-uniformly scaled parent has a rotated child.
        /// </summary>
        public Vector3 lossyScale => parentValue != null ? Vector3.Scale(parentValue.lossyScale, m_LocalScale) : m_LocalScale;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentValue != null ? parentValue.TransformPoint(q) : q;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentValue != null) p = parentValue.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(m_LocalRotation) * (p - localPosition));
        }
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 TransformDirection(Vector3 v) => rotation * v;

        Vector3 Unscale(Vector3 v) => new Vector3(
            m_LocalScale.x == 0 ? 0 : v.x / m_LocalScale.x, m_LocalScale.y == 0 ? 0 : v.y / m_LocalScale.y, m_LocalScale.z == 0 ? 0 : v.z / m_LocalScale.z);

        public void Translate(Vector3 v, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? v : TransformDirection(v);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            // Only the forward axis is turned towards the target, by the smallest rotation from
            // Vector3.forward. Unity's LookAt also keeps the object's up axis towards world up
            // (Vector3.up by default), so the roll around the view direction can differ from
            // Unity's.
            if (d.sqrMagnitude > 0) rotation = Quaternion.FromToRotation(Vector3.forward, d);
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root => parentValue == null ? this : parentValue.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue) return;
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (parentValue != null) parentValue.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
            }
            hasChanged = true;
            Engine.Refresh(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            if (path.Length == 0) return t;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        List<Transform> Siblings => parentValue != null ? parentValue.children : Engine.RootTransforms(this);
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Walk(bool includeInactive)
        {
            // As in Unity, the object itself is always searched; includeInactive decides which children are.
            yield return this;
            foreach (Transform c in children.ToArray())
                if (includeInactive || c.gameObject.activeInHierarchy)
                    foreach (Transform t in c.Walk(includeInactive)) yield return t;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Walk(includeInactive).Select(t => t.gameObject.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Walk(includeInactive).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Walk(includeInactive).SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = this; t != null; t = t.parentValue)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) is Component c) return c;
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = this; t != null; t = t.parentValue)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchoredPosition;
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        Rect ParentRect => parentValue is RectTransform p ? p.rect : default;
        Vector2 ParentSize => parentValue is RectTransform p ? p.rect.size : Vector2.zero;

        public Vector2 anchorMin { get => m_AnchorMin; set { m_AnchorMin = value; hasChanged = true; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { m_AnchorMax = value; hasChanged = true; } }
        public Vector2 pivot { get => m_Pivot; set { m_Pivot = value; hasChanged = true; } }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set { m_AnchoredPosition = value; hasChanged = true; } }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set { m_SizeDelta = value; hasChanged = true; }
        }

        /// <summary>A root Canvas fills the screen.</summary>
        Vector2 Size
        {
            get
            {
                if (!(parentValue is RectTransform) && GetComponent<Canvas>() != null)
                {
                    var scaler = GetComponent<Canvas>().scaleFactor;
                    return new Vector2(Screen.width, Screen.height) / (scaler == 0 ? 1 : scaler);
                }
                return Vector2.Scale(ParentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
            }
        }

        public Rect rect { get { Vector2 s = Size; return new Rect(-Vector2.Scale(m_Pivot, s), s); } }

        Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                Vector2 min = p.position + Vector2.Scale(p.size, m_AnchorMin), max = p.position + Vector2.Scale(p.size, m_AnchorMax);
                return min + Vector2.Scale(max - min, m_Pivot);
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                if (!(parentValue is RectTransform)) return m_LocalPosition;
                Vector2 p = AnchorReference + m_AnchoredPosition;
                return new Vector3(p.x, p.y, m_LocalPosition.z);
            }
            set
            {
                m_LocalPosition = value;
                if (parentValue is RectTransform) m_AnchoredPosition = (Vector2)value - AnchorReference;
                hasChanged = true;
            }
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set { Vector2 d = value - offsetMin; m_SizeDelta -= d; m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot); hasChanged = true; }
        }
        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set { Vector2 d = value - offsetMax; m_SizeDelta += d; m_AnchoredPosition += Vector2.Scale(d, m_Pivot); hasChanged = true; }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 s = m_SizeDelta;
            s[i] = size - ParentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = s;
        }
    }
}
