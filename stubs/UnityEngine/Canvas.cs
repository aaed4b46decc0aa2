// Stand-in for the Unity engine's Canvas (not the real engine): render mode and camera; a root canvas not
// in world space is sized to the screen (centre at half the screen size, 1 unit = 1 pixel) when it is
// enabled, laid out or raycast. ForceUpdateCanvases lays out what was marked for rebuild.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_WorldCamera;

        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_WorldCamera; set => m_WorldCamera = value; }
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        private void OnEnable() => FitScreen();

        public static void ForceUpdateCanvases() => UI.LayoutRebuilder.RebuildPending();

        internal void FitScreen()
        {
            if (m_RenderMode == RenderMode.WorldSpace || !isRootCanvas || !(transform is RectTransform rt)) return;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.localScale = Vector3.one;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        }
    }
}
