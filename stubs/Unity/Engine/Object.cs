// Stands in for UnityEngine.Object (the engine's base object: naming, fake null, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class UnityException : Exception
    {
        public UnityException() { }
    }

    public class Object
    {
        internal bool destroyed;
        string objName = "";

        public Object() { }

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objName; }
            set { if (this is Component c && c.go != null) c.go.name = value; else objName = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        /// <summary>
        /// IDs come from the runtime's identity hash, which two live objects can share. Unity gives
        /// each object its own unique instance ID.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return GetInstanceID(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            // The delay t is ignored, so the object is queued at once. Unity waits t seconds
            // before destroying it.
            Engine.pendingDestroy.Add(obj);
        }

        // One scene is loaded and none replaces it: nothing is unloaded that this would keep.
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects(false))
            {
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An Object that is neither a GameObject nor a Component is copied with
                // MemberwiseClone. Its reference fields therefore stay shared and its
                // non-serialized fields are copied as well. Unity copies such objects through its
                // serializer instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            GameObject clone = Cloner.Clone(source, parent, out Dictionary<Object, Object> map);
            return original is Component ? map[original] : clone;
        }

    }

    // Deep copy of a hierarchy, as Unity's Instantiate: references inside the hierarchy point at the copy.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        public static GameObject Clone(GameObject source, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject root;
            try
            {
                root = CreateShells(source, parent, map);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally { Engine.loading = wasLoading; }
            if (!wasLoading && root.activeInHierarchy) Engine.Activate(root);
            return root;
        }

        static GameObject CreateShells(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            copy.transform.CopyFrom(source.transform);
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CreateShells(child.gameObject, copy.transform, map);
            return copy;
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (t.Assembly == engineAssembly ? CopiedEngineField(f) : Serialization.IsSerialized(f)) list.Add(f);
                    }
                return fieldCache[type] = list.ToArray();
            }
        }

        // The stand-in's own components keep their state in plain fields: copy values, Objects and lists, but not
        // [NonSerialized] ones or other objects (event lists and the like start fresh: runtime listeners are not cloned).
        static bool CopiedEngineField(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            Type t = f.FieldType;
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray || IsList(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                object value = CopyValue(f.GetValue(source), map, 0);
                if (value != Skip) f.SetValue(target, value);
            }
        }

        static readonly object Skip = new object();

        // Skip: a value Unity would not serialize (the copy keeps what its constructor gave it).
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (depth > 8) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Element(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(Element(item, map, depth));
                return copy;
            }
            if (t.IsValueType) return value;
            if (Serialization.IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in Serialization.SerializedFields(t))
                {
                    object v = CopyValue(f.GetValue(value), map, depth + 1);
                    if (v != Skip) f.SetValue(copy, v);
                }
                return copy;
            }
            return t.Assembly == engineAssembly ? value : Skip;
        }

        static object Element(object item, Dictionary<Object, Object> map, int depth)
        {
            object v = CopyValue(item, map, depth + 1);
            return v == Skip ? item : v;
        }
    }

    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // A field Unity's serializer would keep: [SerializeField] or public, not static/readonly/[NonSerialized].
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        // The app's own [Serializable] classes, which Unity serializes inline (system and engine classes aside).
        public static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(Object).Assembly && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        public static FieldInfo[] SerializedFields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                return cache[type] = list.ToArray();
            }
        }
    }
}
