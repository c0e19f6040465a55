// Stand-in for the Unity engine (UnityEngine): the base Object with Unity's null rule, Instantiate
// (deep clone of a hierarchy, references into it pointing at the clones), Destroy, Find, and the
// ScriptableObject base.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastID;
        internal int instanceID = ++lastID;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceID;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => instanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        internal virtual void OnDestroyed() { }

        // ---- Instantiate ----

        static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map = new Dictionary<Object, Object> { [original] = copy };
                CopySerialized(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Created();
                return copy;
            }
            Engine.suspendLifecycle++;
            GameObject clone;
            var mapping = new Dictionary<Object, Object>();
            try
            {
                clone = CloneHierarchy(source, mapping);
                foreach (var pair in mapping) CopySerialized(pair.Key, pair.Value, mapping, 0);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (placement.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = placement.Value.position;
                    t.rotation = placement.Value.rotation;
                }
                else if (parent != null && worldPositionStays)
                {
                    t.SetParent(parent, false);
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                else t.SetParent(parent, false);
            }
            finally { Engine.suspendLifecycle--; }
            Engine.Refresh(clone);
            return original is GameObject ? clone : mapping[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> mapping)
        {
            var go = new GameObject(source.name);
            go.isAsset = false;
            mapping[source] = go;
            if (source.transform is RectTransform) go.MakeRectTransform();
            mapping[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                mapping[c] = copy;
            }
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            foreach (Transform child in source.transform.children)
                CloneHierarchy(child.gameObject, mapping).transform.SetParent(go.transform, false);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType, 0)) continue;
                    list.Add(f);
                }
            return serializedFields[type] = list.ToArray();
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            return !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static bool IsSerializableClass(Type t) =>
            !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t);

        static void CopySerialized(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            if (from is Events.UnityEventBase e) ((Events.UnityEventBase)to).CopyPersistent(e, map);
        }

        /// <summary>Fills the null serialized fields of a new component or asset, as Unity's serializer does.</summary>
        internal static void FillSerialized(object o)
        {
            foreach (FieldInfo f in SerializedFields(o.GetType()))
                if (f.GetValue(o) == null) f.SetValue(o, CopyValue(null, f.FieldType, new Dictionary<Object, Object>(), 0));
        }

        static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value == null)
            {
                // Unity's serializer leaves no null string, array, list or serializable class behind.
                if (depth >= 7 || typeof(Object).IsAssignableFrom(declared)) return null;
                if (declared == typeof(string)) return "";
                if (declared.IsArray) return Array.CreateInstance(declared.GetElementType(), 0);
                if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(declared);
                return IsSerializableClass(declared) ? CopyValue(Activator.CreateInstance(declared, true), declared, map, depth) : null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Type et = t.GetElementType();
                var copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, et, map, depth + 1));
                return copy;
            }
            if (t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            if (!t.IsValueType && !IsSerializableClass(t)) return value;
            // Nesting stops here at depth 7 and gives null, while Unity's serializer goes down to
            // its limit of 10 levels.
            if (depth >= 7) return null;
            // The copy takes the value's own runtime type, so a derived instance in a field
            // declared as its base class stays derived; Unity's serializer, without
            // SerializeReference, copies it as the declared type.
            object c = Activator.CreateInstance(t, true);
            CopySerialized(value, c, map, depth + 1);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            FillSerialized(so);
            so.Created();
            return so;
        }

        internal void Created()
        {
            Engine.CallMessage(this, "Awake");
            Engine.CallMessage(this, "OnEnable");
        }
    }
}
