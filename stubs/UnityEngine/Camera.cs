// Stand-in for the Unity engine's Camera (not the real engine): main camera lookup, culling mask, aspect; renders nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in EngineHost.gameObjects)
                {
                    if (go.destroyed || !go.activeInHierarchy) continue;
                    foreach (var c in go.GetComponents<Camera>())
                    {
                        if (!c.enabled) continue;
                        if (go.CompareTag("MainCamera")) return c;
                        if (first == null) first = c;
                    }
                }
                return first;
            }
        }
    }
}
