// Stand-in for the Unity engine's Screen (not the real engine): a size the host may set (default 1920x1080).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
