// Stand-in for Unity's UnityEngine.Resources: the assets are not here, so Load gives placeholders:
// a prefab named after the path's last part carrying the project script of that name (kept under a
// hidden inactive holder, so it never wakes), or a blank asset (AudioClip, Sprite) named by the path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o != null) return (T)o;
            Type t = typeof(T);
            if (t == typeof(GameObject)) o = Placeholders.MakePrefab(path.Substring(path.LastIndexOf('/') + 1));
            else if (typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            else { o = (Object)Activator.CreateInstance(t); o.name = path; }
            cache[key] = o;
            return (T)o;
        }

        internal static void ClearCache() { cache.Clear(); Placeholders.holder = null; }
    }

    // The placeholder rules (CONTRACT "Placeholders"): objects standing in for prefabs that are not written.
    static class Placeholders
    {
        internal static GameObject holder;
        static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();
        static int assemblyCount;

        internal static GameObject MakePrefab(string name)
        {
            if (holder == null) { holder = new GameObject("Resources (prefabs)"); holder.SetActive(false); }
            var go = new GameObject(name);
            go.isPlaceholder = true;
            go.transform.SetParentRaw(holder.transform);
            Type script = FindScript(name);
            if (script != null) go.AddComponent(script);
            return go;
        }

        // A missing child of a placeholder: active, placeholder too, with the project script of its name.
        internal static Transform MakeChild(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.isPlaceholder = true;
            go.transform.SetParentRaw(parent);
            Type script = FindScript(name);
            if (script != null) go.AddComponent(script);
            return go.transform;
        }

        // The project's MonoBehaviour class of that name (searched outside the Stubs and system assemblies).
        internal static Type FindScript(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (all.Length != assemblyCount) { scripts.Clear(); assemblyCount = all.Length; }
            Type found;
            if (scripts.TryGetValue(name, out found)) return found;
            foreach (Assembly a in all)
            {
                string an = a.GetName().Name;
                if (a == Cloner.StubsAssembly || a.IsDynamic || an.StartsWith("System") || an.StartsWith("Microsoft")
                    || an == "netstandard" || an == "mscorlib" || an.StartsWith("xunit") || an.StartsWith("testhost")) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t))
                        found = t;
                if (found != null) break;
            }
            scripts[name] = found;
            return found;
        }

        // Each serialized Sprite[] field that is null or empty gets 8 blank sprites.
        internal static void FillSprites(Component c)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != Cloner.StubsAssembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType != typeof(Sprite[]) || !Cloner.IsSerializedField(f)) continue;
                    Sprite[] cur = (Sprite[])f.GetValue(c);
                    if (cur != null && cur.Length > 0) continue;
                    var blanks = new Sprite[8];
                    for (int i = 0; i < blanks.Length; i++) blanks[i] = new Sprite { name = "blank " + i };
                    f.SetValue(c, blanks);
                }
        }
    }
}
