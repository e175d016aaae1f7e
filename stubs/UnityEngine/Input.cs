// Stand-in for Unity's Input, KeyCode and Touch: presses come from the host and last one frame.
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

        // Host API: the key/button reads as pressed during the next Engine.Step only.
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void PressMouse(int button) { buttonsDown.Add(button); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        // A touch stands for the mouse here; its finger id is its index.
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }

        internal static void Reset() { EndFrame(); }
    }
}
