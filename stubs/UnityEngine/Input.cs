// Stand-in for the Unity engine's legacy Input (not the real engine): the host sets the values; button/mouse ups last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsUp = new HashSet<string>();
        static readonly HashSet<int> mouseUp = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// An axis name the host never set gives 0 here, unlike Unity, which throws
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetButtonUp(string buttonName) => buttonsUp.Add(buttonName);
        public static void SetMouseButtonUp(int button) => mouseUp.Add(button);

        internal static void EndFrame()
        {
            buttonsUp.Clear();
            mouseUp.Clear();
        }

        internal static void ResetAll()
        {
            EndFrame();
            axes.Clear();
            mousePosition = default;
            Cursor.ResetAll();
        }
    }
}
