// Stand-in for the Unity engine's Cursor (not the real engine): lock state, visibility and the cursor texture are only stored.
namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }

        internal static void ResetAll() { lockState = CursorLockMode.None; visible = true; texture = null; hotspot = default; }
    }
}
