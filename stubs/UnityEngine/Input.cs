// Stand-in for Unity's Input, KeyCode and Touch: presses and releases come from the host and read for one frame;
// a pressed mouse button is held until the host releases it, at the position the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();
        static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        static readonly HashSet<int> buttonsUp = new HashSet<int>();

        // Host-set: the pointer in screen pixels (origin bottom left).
        public static Vector3 mousePosition { get; set; }

        // Host API: the key/button reads as pressed (or released) during the next Engine.Step only.
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void PressMouse(int button) { buttonsDown.Add(button); buttonsHeld.Add(button); }
        public static void ReleaseMouse(int button) { buttonsHeld.Remove(button); buttonsUp.Add(button); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButton(int button) { return buttonsHeld.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        // A touch stands for the mouse here; its finger id is its index.
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            buttonsHeld.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
