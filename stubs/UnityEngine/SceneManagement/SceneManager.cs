// Stand-in for the Unity engine's scene management (not the real engine): scenes are builders the host registers; loading takes a few frames.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal EngineHost.SceneInfo info;
        public string name => info?.name;
        public string path => info?.path;
        public int buildIndex => info?.buildIndex ?? -1;
        public bool IsValid() => info != null;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.scenes.Count;

        public static Scene GetActiveScene() => new Scene { info = EngineHost.activeScene };

        public static AsyncOperation LoadSceneAsync(string sceneName) => Start(EngineHost.FindScene(sceneName), sceneName);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            Start(sceneBuildIndex >= 0 && sceneBuildIndex < EngineHost.scenes.Count ? EngineHost.scenes[sceneBuildIndex] : null, "#" + sceneBuildIndex);

        static AsyncOperation Start(EngineHost.SceneInfo info, string key)
        {
            if (info == null)
            {
                Debug.LogError("Scene '" + key + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation(info);
            EngineHost.loadingOps.Add(op);
            return op;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < EngineHost.scenes.Count ? EngineHost.scenes[buildIndex].path : "";
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        const int LoadFrames = 3;
        readonly EngineHost.SceneInfo scene;
        int frames;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        /// <summary>
        /// A handler added after the operation is done is never called in this stub, while Unity
        /// calls such a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal AsyncOperation(EngineHost.SceneInfo scene) { this.scene = scene; }

        // One frame of loading; activation once loaded and allowed.
        internal void Tick()
        {
            // Loading here always takes LoadFrames ticks, with progress going 0.3, 0.6, then 0.9,
            // whatever the scene; in Unity the time depends on the scene's content.
            if (frames < LoadFrames) { frames++; progress = 0.9f * frames / LoadFrames; return; }
            if (!allowSceneActivation) return;
            EngineHost.loadingOps.Remove(this);
            EngineHost.ActivateScene(scene);
            progress = 1;
            isDone = true;
            if (completed != null) EngineHost.Safe(() => completed(this));
        }
    }
}
