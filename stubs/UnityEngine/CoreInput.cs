// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (no Unity here): keys, mouse and touches are fed by the host for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        // Fed between frames, seen during the next frame.
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        static readonly List<Touch> nextTouches = new List<Touch>();
        static readonly List<Touch> frameTouches = new List<Touch>();
        static readonly List<Touch> endingTouches = new List<Touch>();
        static bool nextMouseDown;
        static bool frameMouseDown;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount => frameTouches.Count;

        public static Touch GetTouch(int index) => frameTouches[index];

        // A key fed for a frame is pressed and released within it.
        public static bool GetKeyDown(KeyCode key) => frameKeys.Contains(key);

        public static bool GetKeyUp(KeyCode key) => frameKeys.Contains(key);

        public static bool GetKeyDown(string name) =>
            Enum.TryParse(name.Replace(" ", ""), true, out KeyCode key) && frameKeys.Contains(key);

        // The characters typed this frame: the letter and space keys fed for it, unshifted.
        public static string inputString
        {
            get
            {
                var typed = new System.Text.StringBuilder();
                foreach (KeyCode key in frameKeys)
                {
                    if (key >= KeyCode.A && key <= KeyCode.Z) typed.Append((char)key);
                    else if (key == KeyCode.Space) typed.Append(' ');
                }
                return typed.ToString();
            }
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && frameMouseDown;

        // The default input settings map "Fire1" to the left mouse button.
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && frameMouseDown;

        internal static void PressKey(KeyCode key) => nextKeys.Add(key);

        // A tap: mouse button 0 and a touch that begins in the next frame and ends in the one after.
        internal static void Press(Vector2 screenPosition)
        {
            nextMouseDown = true;
            mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0f);
            nextTouches.Add(new Touch { fingerId = 0, position = screenPosition, phase = TouchPhase.Began });
        }

        internal static void BeginFrame()
        {
            frameKeys.Clear();
            frameKeys.UnionWith(nextKeys);
            nextKeys.Clear();
            frameTouches.Clear();
            frameTouches.AddRange(endingTouches);
            frameTouches.AddRange(nextTouches);
            endingTouches.Clear();
            foreach (Touch t in nextTouches)
                endingTouches.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended });
            nextTouches.Clear();
            frameMouseDown = nextMouseDown;
            nextMouseDown = false;
        }

        internal static void EndFrame()
        {
            frameKeys.Clear();
            frameTouches.Clear();
            frameMouseDown = false;
        }

        internal static void Reset()
        {
            nextKeys.Clear();
            nextTouches.Clear();
            endingTouches.Clear();
            nextMouseDown = false;
            EndFrame();
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
