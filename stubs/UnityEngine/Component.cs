// Stand-in for Unity's UnityEngine.Component, Behaviour (enabled) and MonoBehaviour (coroutines).
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awoken;   // Awake sent
        internal bool live;     // OnEnable sent and OnDisable not yet
        internal bool started;  // Start sent

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;

        public bool enabled
        {
            get { return enabledRaw; }
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                if (destroyed || gameObject == null) return;
                if (value)
                {
                    if (awoken && !live && gameObject.activeInHierarchy) { live = true; Engine.Call(this, "OnEnable", null); }
                }
                else if (live) { live = false; Engine.Call(this, "OnDisable", null); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only the IEnumerator overload exists here; Unity also takes a method name and offers
        /// StopCoroutine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }
}
