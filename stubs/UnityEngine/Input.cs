// Stands in for the Unity engine: UnityEngine.Input (mouse, touches, keys), fed by the host through InputDriver.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        internal int m_FingerId;
        internal Vector2 m_Position;
        internal TouchPhase m_Phase;

        public Vector2 position { get { return m_Position; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    public static class Input
    {
        private static readonly bool[] s_Mouse = new bool[3];
        private static readonly bool[] s_MousePrev = new bool[3];
        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_KeysPrev = new HashSet<KeyCode>();
        private static readonly List<Touch> s_Touches = new List<Touch>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return s_Mouse[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_Mouse[button] && !s_MousePrev[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_Mouse[button] && s_MousePrev[button];
        }

        // The default virtual buttons Fire1..Fire3 are the mouse buttons 0..2.
        public static bool GetButton(string buttonName)
        {
            return GetMouseButton(ButtonIndex(buttonName));
        }

        public static bool GetButtonUp(string buttonName)
        {
            return GetMouseButtonUp(ButtonIndex(buttonName));
        }

        private static int ButtonIndex(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return 0;
                case "Fire2": return 1;
                case "Fire3": return 2;
                default: throw new System.ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        /// <summary>
        /// A key counts as held only during the one frame after InputDriver.PressKey, so GetKey and
        /// GetKeyDown agree unless a key is pressed in consecutive frames. Nothing can hold a key
        /// down over many frames as in Unity.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyByName(name));
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Keys.Contains(key) && !s_KeysPrev.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyByName(name));
        }

        /// <summary>
        /// Only these four names are known. Unity accepts the name of every key and throws this
        /// kind of ArgumentException only for names it does not know.
        /// </summary>
        private static KeyCode KeyByName(string name)
        {
            switch (name)
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                default: throw new System.ArgumentException("Input Key named: " + name + " is unknown");
            }
        }

        // Takes the state the host set for this frame.
        internal static void BeginFrame()
        {
            mousePosition = InputDriver.s_MousePosition;
            for (int i = 0; i < s_Mouse.Length; i++)
            {
                s_MousePrev[i] = s_Mouse[i];
                s_Mouse[i] = InputDriver.s_MouseButtons[i];
            }
            s_KeysPrev = s_Keys;
            s_Keys = new HashSet<KeyCode>(InputDriver.s_KeyPresses);
            InputDriver.s_KeyPresses.Clear();

            Dictionary<int, Touch> previous = new Dictionary<int, Touch>();
            foreach (Touch t in s_Touches)
            {
                previous[t.m_FingerId] = t;
            }
            s_Touches.Clear();
            foreach (KeyValuePair<int, (Vector2 pos, bool down)> f in InputDriver.s_Fingers)
            {
                bool had = previous.TryGetValue(f.Key, out Touch old) && old.m_Phase != TouchPhase.Ended;
                if (!had && !f.Value.down)
                {
                    continue;
                }
                TouchPhase phase = !had ? TouchPhase.Began
                    : !f.Value.down ? TouchPhase.Ended
                    : old.m_Position != f.Value.pos ? TouchPhase.Moved : TouchPhase.Stationary;
                s_Touches.Add(new Touch { m_FingerId = f.Key, m_Position = f.Value.pos, m_Phase = phase });
            }
            InputDriver.s_Fingers.RemoveAll(f => !f.Value.down);
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            for (int i = 0; i < s_Mouse.Length; i++)
            {
                s_Mouse[i] = s_MousePrev[i] = InputDriver.s_MouseButtons[i] = false;
            }
            s_Keys.Clear();
            s_KeysPrev.Clear();
            s_Touches.Clear();
            InputDriver.s_MousePosition = Vector3.zero;
            InputDriver.s_KeyPresses.Clear();
            InputDriver.s_Fingers.Clear();
        }
    }

    // What the host (the player's input) sets before each frame; Input takes it at the start of the next frame.
    public static class InputDriver
    {
        internal static Vector3 s_MousePosition;
        internal static readonly bool[] s_MouseButtons = new bool[3];
        internal static readonly HashSet<KeyCode> s_KeyPresses = new HashSet<KeyCode>();
        internal static readonly List<KeyValuePair<int, (Vector2 pos, bool down)>> s_Fingers = new List<KeyValuePair<int, (Vector2, bool)>>();

        // Moves the mouse (screen pixels, origin bottom left; z is 0, as in the engine) and holds or releases a button
        // (0 left, 1 right, 2 middle).
        public static void SetMouse(Vector3 position, bool pressed, int button = 0)
        {
            s_MousePosition = new Vector3(position.x, position.y, 0f);
            s_MouseButtons[button] = pressed;
        }

        // The key is down in the next frame and up in the frame after.
        public static void PressKey(KeyCode key)
        {
            s_KeyPresses.Add(key);
        }

        // Puts a finger down at, moves it to, or lifts it from a screen position; phases follow from frame to frame.
        public static void SetTouch(int fingerId, Vector2 position, bool down)
        {
            s_Fingers.RemoveAll(f => f.Key == fingerId);
            s_Fingers.Add(new KeyValuePair<int, (Vector2, bool)>(fingerId, (position, down)));
        }
    }
}
