// Unity エンジンの代役: 入力 (キー・マウス・タッチ)。ホストが Press/Release を呼び、Down と Up は次の 1 フレームだけ立つ
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few keys exist here, and their numeric values differ from Unity's KeyCode, where
    /// Space is 32 and A is 97.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape, Backspace, Tab,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp, moved;
        static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only button 0 is tracked in this stub, so buttons 1 and 2 always give false here, while
        /// Unity reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>ホスト用: スマホではポインタが指 0 のタッチになり、マウスのボタンも押す (Unity と同じく)</summary>
        public static bool touchScreen => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        public static void PressKey(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        public static void PressPointer(Vector2 position)
        {
            mousePosition = position;
            mouseHeld = true;
            mouseDown = true;
            if (touchScreen) touches.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
        }

        public static void MovePointer(Vector2 position)
        {
            mousePosition = position;
            moved = true;
            SetTouch(position, TouchPhase.Moved);
        }

        public static void ReleasePointer()
        {
            if (!mouseHeld) return;
            mouseHeld = false;
            mouseUp = true;
            SetTouch(mousePosition, TouchPhase.Ended);
        }

        static void SetTouch(Vector2 position, TouchPhase phase)
        {
            if (touches.Count > 0) touches[0] = new Touch { fingerId = 0, position = position, phase = phase };
        }

        internal static bool pointerMoved => moved;

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            mouseDown = mouseUp = moved = false;
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
                touches[i] = new Touch { fingerId = touches[i].fingerId, position = touches[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Clear()
        {
            held.Clear();
            mouseHeld = false;
            mousePosition = Vector3.zero;
            touches.Clear();
            EndFrame();
        }
    }
}
