// Stand-in for Unity's player loop (no Unity counterpart by this name): the host calls Engine.Step for
// each frame and Engine.Reset between tests. Life-cycle messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), coroutines, delayed destruction and SendMessage are run here by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>(); // every live object
        internal static int frame;
        static bool inEndOfFrame;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> delayed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        const float Eps = 1e-4f;

        // ---- the frame ----

        public static void Step(float seconds)
        {
            frame++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;

            for (int pass = 0; pass < 10 && RunStarts(); pass++) { }
            // Only Update is sent in this loop; Unity also sends FixedUpdate and LateUpdate each
            // frame.
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c.started && c.live && !c.destroyed && go.activeInHierarchy) Call(c, "Update", null);
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            // Bodies move once per frame by the frame's scaled time, after Update and the resumed
            // coroutines; Unity steps physics at a fixed timestep before Update.
            Rigidbody2D.StepAll(Time.deltaTime);
            RunCoroutines(true);
            DestroyDue();
            Input.EndFrame();
            objects.RemoveAll(o => o.destroyed);
        }

        static bool RunStarts()
        {
            bool any = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.started && c.live && !c.destroyed && go.activeInHierarchy)
                    {
                        c.started = true;
                        any = true;
                        Call(c, "Start", null);
                    }
            }
            return any;
        }

        // Destroys every object, coroutine and tween and resets time and input (no messages are sent).
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) { c.destroyed = true; c.live = false; }
            }
            objects.Clear();
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
            delayed.Clear();
            frame = 0;
            inEndOfFrame = false;
            Resources.ClearCache();
            DG.Tweening.DOTween.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            EventSystems.EventSystem.Reset();
        }

        // Sends a message to every script of every active object (e.g. OnApplicationFocus).
        public static void SendToAll(string method, object arg)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) go.SendMessage(method, arg);
        }

        // ---- activation ----

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.parentRaw == go.transform) Activate(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (c is Transform || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
            Behaviour b = c as Behaviour;
            if (!c.live && !c.destroyed && (b == null || b.enabledRaw) && c.gameObject.activeInHierarchy)
            {
                c.live = true;
                Call(c, "OnEnable", null);
            }
        }

        // Called after go stopped being active in the hierarchy.
        internal static void Deactivate(GameObject go)
        {
            DisableTree(go);
            StopDeadCoroutines();
        }

        static void DisableTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c.live) { c.live = false; Call(c, "OnDisable", null); }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfRaw) DisableTree(child.gameObject);
        }

        // ---- destruction ----

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null) DestroyObject(go);
            else if (comp is Transform) Debug.LogWarning("Destroying the transform component is not permitted.");
            else if (comp != null) DestroyComponent(comp);
            else obj.destroyed = true;
        }

        internal static void DestroyLater(Object obj, float due)
        {
            delayed.Add(new KeyValuePair<Object, float>(obj, due));
        }

        static void DestroyDue()
        {
            foreach (var pair in delayed.ToArray())
                if (Time.time + Eps >= pair.Value)
                {
                    delayed.Remove(pair);
                    DestroyNow(pair.Key);
                }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroying) return;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree) g.destroying = true;
            if (go.activeInHierarchy) DisableTree(go);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c.awoken && !c.destroyed) { c.live = false; Call(c, "OnDestroy", null); }
            go.transform.SetParentRaw(null);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; c.live = false; }
            }
            StopDeadCoroutines();
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) CollectTree(child.gameObject, tree);
        }

        static void DestroyComponent(Component c)
        {
            if (c.live) { c.live = false; Call(c, "OnDisable", null); }
            if (c.awoken && !c.destroyed) Call(c, "OnDestroy", null);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            StopDeadCoroutines();
        }

        // ---- messages ----

        // Calls the named method (private or public, 0 or 1 parameter) if the component's class has it.
        internal static void Call(Component c, string method, object arg)
        {
            Type t = c.GetType();
            string key = t.AssemblyQualifiedName + ":" + method;
            MethodInfo[] found;
            if (!methodCache.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (Type k = t; k != null && k != typeof(Component); k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == method && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                found = list.ToArray();
                methodCache[key] = found;
            }
            if (found.Length == 0) return;
            MethodInfo pick = null;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return;
            object result;
            try
            {
                result = pick.Invoke(c, pick.GetParameters().Length == 1 ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = c as MonoBehaviour;
            // Any message whose method returns an IEnumerator becomes a coroutine here, Update
            // included; Unity logs an error when Update is written as a coroutine.
            if (routine != null && mb != null) StartCoroutine(mb, routine);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StopDeadCoroutines()
        {
            foreach (Coroutine co in coroutines)
                if (co.owner.destroyed || co.owner.gameObject.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || frame < co.waitFrame) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                float now = co.realtime ? Time.unscaledTime : Time.time;
                if (now + Eps < co.waitUntil) continue;
                Advance(co);
            }
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator it = co.stack.Peek();
                bool moved;
                try { moved = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = it.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.waitFrame = frame + 1;
                co.waitUntil = float.MinValue;
                co.realtime = false;
                co.endOfFrame = false;
                co.waitFor = null;
                if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WaitForSecondsRealtime) { co.realtime = true; co.waitUntil = Time.unscaledTime + ((WaitForSecondsRealtime)y).seconds; }
                else if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.waitFrame = inEndOfFrame ? frame + 1 : Math.Max(frame, 1); }
                else if (y is Coroutine) co.waitFor = (Coroutine)y;
                return;
            }
        }
    }
}
