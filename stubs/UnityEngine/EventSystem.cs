// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: only "is the pointer over the UI", which the host sets.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static readonly EventSystem instance = new EventSystem();

        // Never null.
        public static EventSystem current { get { return instance; } }

        // Host-set: whether the pointer (or any touch) is over a UI element.
        public static bool PointerOverUI;

        public bool IsPointerOverGameObject() { return PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }

        internal static void Reset() { PointerOverUI = false; }
    }
}
