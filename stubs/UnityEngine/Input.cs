// Stand-in for Unity's legacy Input, KeyCode, Cursor and Screen: key, button and mouse state is set by the host
// (EngineHost-side setters below); a change is seen from the next stepped frame, Down/Up for that one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// A fixed list of three modes here, while Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };

        /// <summary>
        /// The change takes effect at once here, while Unity applies a resolution change only when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, (bool held, int frame)> buttons = new Dictionary<string, (bool, int)>();

        public static Vector3 mousePosition { get; set; }

        internal static void Reset()
        {
            buttons.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
        }

        /// <summary>Host: presses or releases a key (seen from the next frame).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            SetButton("key:" + key, down);
        }

        /// <summary>Host: presses or releases a virtual button of the Input Manager by name.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (buttons.TryGetValue(buttonName, out var state) && state.held == down)
                return;
            buttons[buttonName] = (down, Time.frameCount + 1);
        }

        static bool Held(string id)
        {
            return buttons.TryGetValue(id, out var s) && s.held && s.frame <= Time.frameCount;
        }

        static bool Edge(string id, bool down)
        {
            return buttons.TryGetValue(id, out var s) && s.held == down && s.frame == Time.frameCount;
        }

        public static bool GetKey(KeyCode key) => Held("key:" + key);
        public static bool GetKeyDown(KeyCode key) => Edge("key:" + key, true);
        /// <summary>
        /// A name never set gives false here, while Unity throws for a button not defined in the
        /// Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => Held(buttonName);
        public static bool GetButtonDown(string buttonName) => Edge(buttonName, true);
        public static bool GetButtonUp(string buttonName) => Edge(buttonName, false);

        public static bool anyKeyDown
        {
            get
            {
                foreach (var s in buttons.Values)
                    if (s.held && s.frame == Time.frameCount)
                        return true;
                return false;
            }
        }
    }
}
