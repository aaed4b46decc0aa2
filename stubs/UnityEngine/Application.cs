// Stand-in for the Unity engine's Application (not the real engine): always playing; dataPath is a folder the host may set.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static string dataPath { get; set; } = Path.Combine(Path.GetTempPath(), "GameData");
    }
}
