// Stand-in for Unity's UnityEngine.Object: name, instance id, Instantiate (hierarchy clone with
// Unity's serialization rule), Destroy, DontDestroyOnLoad and Unity's null (a destroyed object == null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = --nextId;
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : objName; }
            set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else objName = value ?? ""; }
        }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode() { return instanceId; }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Engine.DestroyNow(obj); }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f) Engine.DestroyNow(obj);
            else if (!IsNull(obj)) Engine.DestroyLater(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // Only Engine.Reset would unload scenes here, and it destroys everything anyway.
        }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static Object Instantiate(Object original) { return Clone(original, null, false); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, true); }

        static Object Clone(Object original, Transform parent, bool hasParent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (hasParent && IsNull(parent)) parent = null;
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                // An asset (sprite, clip ...): a shallow copy with the (Clone) name.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (srcGo == null) srcGo = srcComp.gameObject;

            var map = new Dictionary<Object, Object>();
            GameObject root = Cloner.CloneTree(srcGo, map);
            foreach (var pair in map)
            {
                Component sc = pair.Key as Component;
                if (sc != null && !(sc is Transform)) Cloner.CopyFields(sc, pair.Value, map);
            }
            root.name = srcGo.name + "(Clone)";
            Vector3 world = srcGo.transform.position;
            root.transform.SetParentRaw(parent);
            if (!hasParent) root.transform.localPosition = world;
            if (root.activeInHierarchy) Engine.Activate(root);
            return srcComp == null ? (Object)root : map[srcComp];
        }
    }

    // Unity's serialization rule as the clone of Instantiate applies it.
    static class Cloner
    {
        internal static readonly Assembly StubsAssembly = typeof(Object).Assembly;

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfRaw = src.activeSelf;
            go.tag = src.tag;
            go.isPlaceholder = src.isPlaceholder;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localScale = st.localScale;
            dt.localEulerAngles = st.localEulerAngles;
            map[src] = go;
            map[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)copy).enabledRaw = b.enabledRaw;
                go.components.Add(copy);
                map[c] = copy;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                CloneTree(st.GetChildRaw(i).gameObject, map).transform.SetParentRaw(dt);
            }
            return go;
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Copies the fields of src into dst (same type), remapping references into the cloned hierarchy.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsCoreType(t)) continue;
                bool stub = t.Assembly == StubsAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (stub ? !StubCopies(f.FieldType) : !IsSerializedField(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        // Stand-in components keep all their state except plain class values (events, listeners, caches).
        static bool StubCopies(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return true;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType)
                return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>)
                    && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsValueType) return t.Assembly == StubsAssembly || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsAbstract && t.Assembly != StubsAssembly && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (depth > 7 || !IsSerializableType(t, false)) return v; // not Unity-serializable: shared
            // A [Serializable] project class: a deep copy of its serialized fields.
            object inst = Activator.CreateInstance(t, true);
            CopyFields(v, inst, map);
            return inst;
        }
    }
}
