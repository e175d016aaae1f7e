// Stand-in for Unity's UnityEngine.GameObject: components, activation, Find, SendMessage, tag.
// Placeholder objects (made by Resources.Load and under them) add a missing component on GetComponent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        internal bool destroying;
        internal bool isPlaceholder;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; in Unity a plain GameObject gets a
            // Transform, and a RectTransform only for UI.
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfRaw; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfRaw) return false;
                Transform p = transform.parentRaw;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || value == activeSelfRaw) return;
            bool was = activeInHierarchy;
            activeSelfRaw = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (isPlaceholder && c is MonoBehaviour) Placeholders.FillSprites(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T) return (T)(object)c;
            Type t = typeof(T);
            if (isPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                return (T)(object)AddComponent(t);
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            CollectInChildren(this, list, false);
            return list.ToArray();
        }

        internal static void CollectInChildren<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transform.children)
                CollectInChildren(child.gameObject, list, includeInactive);
        }

        // Finds an active object by name (Unity's Find over the loaded scenes).
        public static GameObject Find(string name)
        {
            // Compares whole names only; Unity's Find reads a name containing '/' as a path down
            // the hierarchy.
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // Calls the method on every script of this object that has it (the value is passed if it takes one).
        public void SendMessage(string methodName, object value = null)
        {
            // Nothing is logged when no script has the method; Unity's default option,
            // RequireReceiver, logs an error then.
            foreach (Component c in components.ToArray())
                if (!c.destroyed && !(c is Transform)) Engine.Call(c, methodName, value);
        }
    }
}
