// Stand-in for the Unity engine's Resources (not the real engine): assets the host registered by path.
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            foreach (var r in EngineHost.resources)
                if (r.Key == path && r.Value is T t && t) return t;
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/');
            return EngineHost.resources
                .Where(r => folder == "" || r.Key == folder || r.Key.StartsWith(folder + "/"))
                .Select(r => r.Value).OfType<T>().Where(t => t).ToArray();
        }
    }
}
