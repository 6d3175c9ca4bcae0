// Stand-in for the Unity engine's input: Input (read by the game), KeyCode, Touch, and the stand-in's
// InputDevice through which the player and tests press keys, move and click the mouse, scroll and touch.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only position and phase exist here, whereas Unity's Touch also carries fingerId,
    /// deltaPosition, tapCount and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Only these members exist here, whereas Unity's Input also has GetKeyUp, GetMouseButtonUp,
    /// GetAxis, GetButton, anyKey and string-named key overloads, among others.
    /// </summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return InputDevice.s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return InputDevice.s_Down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return InputDevice.s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get { return InputDevice.s_Scroll; } }
        public static int touchCount { get { return InputDevice.s_Touches.Count; } }
        public static Touch GetTouch(int index) { return InputDevice.s_Touches[index]; }
        /// <summary>
        /// The flag is only stored in this stub and touches never drive the mouse queries, whereas
        /// Unity, with it true, makes touches act as mouse input.
        /// </summary>
        public static bool simulateMouseWithTouches { get; set; } = true;
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>
    /// The stand-in's input device. Calls between frames take effect at the start of the next Engine.Step:
    /// PressKey/PressMouseButton are down (and held) for that one frame and up in the frame after; HoldKey
    /// presses or releases until told otherwise; SetScroll lasts one frame; touches stay until replaced, and
    /// after each frame Began/Moved turn Stationary and Ended/Canceled touches are lifted.
    /// </summary>
    public static class InputDevice
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>(), s_PendingUp = new HashSet<KeyCode>(), s_ReleaseAfterFrame = new HashSet<KeyCode>();
        internal static Vector3 s_MousePosition;
        internal static Vector2 s_Scroll;
        static Vector2 s_PendingScroll;
        internal static List<Touch> s_Touches = new List<Touch>();

        public static void PressKey(KeyCode key) { s_PendingDown.Add(key); s_ReleaseAfterFrame.Add(key); }
        public static void HoldKey(KeyCode key, bool down)
        {
            s_ReleaseAfterFrame.Remove(key);
            if (down) { s_PendingUp.Remove(key); s_PendingDown.Add(key); }
            else if (!s_PendingDown.Remove(key)) s_PendingUp.Add(key);
        }
        public static void PressMouseButton(int button) { PressKey(KeyCode.Mouse0 + button); }
        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
        public static void SetScroll(Vector2 delta) { s_PendingScroll = delta; }
        public static void SetTouches(params Touch[] touches) { s_Touches = new List<Touch>(touches); }

        internal static void BeginFrame()
        {
            s_Down.Clear();
            foreach (KeyCode k in s_PendingUp) s_Held.Remove(k);
            foreach (KeyCode k in s_PendingDown) if (s_Held.Add(k)) s_Down.Add(k);
            s_PendingUp.Clear(); s_PendingDown.Clear();
            s_Scroll = s_PendingScroll; s_PendingScroll = Vector2.zero;
        }

        internal static void EndFrame()
        {
            s_Down.Clear(); s_Scroll = Vector2.zero;
            foreach (KeyCode k in s_ReleaseAfterFrame) if (s_Held.Contains(k)) s_PendingUp.Add(k);
            s_ReleaseAfterFrame.RemoveWhere(k => s_Held.Contains(k));
            var next = new List<Touch>();
            foreach (Touch t in s_Touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.phase = TouchPhase.Stationary;
                next.Add(n);
            }
            s_Touches = next;
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear(); s_ReleaseAfterFrame.Clear();
            s_MousePosition = Vector3.zero; s_Scroll = s_PendingScroll = Vector2.zero; s_Touches = new List<Touch>();
        }
    }
}
