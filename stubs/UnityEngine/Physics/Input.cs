// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (the engine is not on this
// machine): the start program sets the pointer, the keys and the touches before each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool mouseHeld;
        private static bool mouseDown;
        private static bool mouseUp;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static int touchCount => touches.Length;

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // As on the engine, an index past the current touches throws (a mouse press is no touch).
        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        // Host extras: each press or release shows for the next frame.
        public static void PressMouse()
        {
            mouseDown = true;
            mouseHeld = true;
        }

        public static void ReleaseMouse()
        {
            mouseUp = true;
            mouseHeld = false;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetTouches(params Touch[] current)
        {
            touches = current;
        }

        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            keysDown.Clear();
        }

        internal static void ResetState()
        {
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
            touches = new Touch[0];
        }
    }
}
