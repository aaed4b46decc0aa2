// Stand-in for the Unity engine's player loop (not the real engine): the host (example, tests) drives frames, scenes and resources here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static List<string> Errors = new List<string>();
        public static event Action OnReset;
        // Runs at the end of every frame, before destroyed objects go (stand-ins clear one-frame states here).
        public static event Action EndOfFrame;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<SceneInfo> scenes = new List<SceneInfo>();
        internal static readonly List<KeyValuePair<string, Object>> resources = new List<KeyValuePair<string, Object>>();
        internal static readonly List<AsyncOperation> loadingOps = new List<AsyncOperation>();
        internal static SceneInfo activeScene;
        internal static GameObject constructing;

        static readonly ConcurrentQueue<Action> posts = new ConcurrentQueue<Action>();
        static readonly FrameContext context = new FrameContext();
        static int deferDepth;
        static List<Behaviour> deferred = new List<Behaviour>();
        static List<Behaviour> sortedCache;
        static long timerBaseline = long.MaxValue;
        internal static int eofPhase;
        internal static readonly Stopwatch clock = Stopwatch.StartNew();

        internal class SceneInfo
        {
            public string path, name;
            public int buildIndex;
            public Action build;
        }

        class FrameContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => posts.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }

        static void InstallContext()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void Reset()
        {
            InstallContext();
            foreach (var go in gameObjects.ToList())
                if (go.transform != null && go.transform.parent == null) Object.DestroyNow(go);
            foreach (var go in gameObjects) go.destroyed = true;
            foreach (var b in behaviours) b.destroyed = true;
            foreach (var c in coroutines) c.stopped = true;
            gameObjects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            scenes.Clear(); resources.Clear(); loadingOps.Clear(); deferred.Clear();
            sortedCache = null; deferDepth = 0;
            while (posts.TryDequeue(out _)) { }
            activeScene = null;
            timerBaseline = Timer.ActiveCount;
            Time.ResetTime();
            Input.ResetAll();
            // A fixed 1920 by 1080 after every reset, whereas Unity's Screen reports the real
            // window or display size.
            Screen.width = 1920; Screen.height = 1080;
            OnReset?.Invoke();
            Errors.Clear();
        }

        public static void RegisterScene(string path, Action build)
        {
            scenes.Add(new SceneInfo { path = path, name = System.IO.Path.GetFileNameWithoutExtension(path), buildIndex = scenes.Count, build = build });
        }

        public static void RegisterResource(string path, Object asset) => resources.Add(new KeyValuePair<string, Object>(path, asset));

        /// <summary>
        /// The scene is built and its Awake and OnEnable calls run before this returns, whereas
        /// Unity's SceneManager.LoadScene finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string path)
        {
            InstallContext();
            var info = FindScene(path);
            if (info == null) throw new ArgumentException("Scene not registered: " + path);
            ActivateScene(info);
        }

        internal static SceneInfo FindScene(string key)
        {
            return scenes.FirstOrDefault(s => s.path == key) ?? scenes.FirstOrDefault(s => s.name == key)
                ?? scenes.FirstOrDefault(s => s.path == key + ".unity" || s.path.EndsWith("/" + key) || s.path.EndsWith("/" + key + ".unity"));
        }

        internal static void ActivateScene(SceneInfo info)
        {
            foreach (var go in gameObjects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) Object.DestroyNow(go);
            activeScene = info;
            BuildDeferred(info.build);
        }

        // Runs build with Awake/OnEnable held back, then runs them ordered by [DefaultExecutionOrder].
        public static void BuildDeferred(Action build)
        {
            deferDepth++;
            try { build?.Invoke(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            var list = deferred.OrderBy(b => b.ExecutionOrder).ToList();
            deferred.Clear();
            foreach (var b in list)
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.awakened) { b.awakened = true; Call(b, "Awake"); }
                if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
            }
        }

        internal static bool Deferring => deferDepth > 0;

        public static void Post(Action a) => posts.Enqueue(a);

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) { RunFrame(); IdleWait(); }
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                RunFrame();
                IdleWait();
            }
            return done();
        }

        // Real-time waits (Task.Delay) finish on a timer thread: while a timer beyond those present at rest is
        // pending, each hosted frame lasts at least a millisecond so that the delay can end.
        static void IdleWait()
        {
            long timers = Timer.ActiveCount;
            if (timers < timerBaseline) timerBaseline = timers;
            if (timers > timerBaseline) Thread.Sleep(1);
        }

        public static void RunFrame()
        {
            InstallContext();
            Time.Advance();

            int n = posts.Count;
            for (int i = 0; i < n && posts.TryDequeue(out var a); i++) Safe(a);

            foreach (var op in loadingOps.ToList()) op.Tick();

            var list = Sorted();
            foreach (var b in list)
            {
                if (b.started || !b.awakened || !Runs(b)) continue;
                b.started = true;
                var r = Call(b, "Start");
                if (r is System.Collections.IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            foreach (var b in list) if (b.started && Runs(b)) Call(b, "Update");

            eofPhase++;
            foreach (var c in coroutines.ToList()) c.Step(false);
            foreach (var b in Sorted()) if (b.started && Runs(b)) Call(b, "LateUpdate");

            eofPhase++;
            foreach (var c in coroutines.ToList()) c.Step(true);
            coroutines.RemoveAll(c => c.finished || c.stopped);

            EndOfFrame?.Invoke();
            Input.EndFrame();

            var dead = pendingDestroy.ToList();
            pendingDestroy.Clear();
            foreach (var o in dead) Object.DestroyNow(o);
        }

        static bool Runs(Behaviour b) => !b.destroyed && !b.pendingDestroy && b.enabled && !b.gameObject.pendingDestroy && b.gameObject.activeInHierarchy;

        static List<Behaviour> Sorted()
        {
            if (sortedCache == null) sortedCache = behaviours.OrderBy(b => b.ExecutionOrder).ToList();
            return sortedCache;
        }

        internal static void Register(Behaviour b) { behaviours.Add(b); sortedCache = null; }
        internal static void Unregister(Behaviour b) { behaviours.Remove(b); sortedCache = null; }

        // Awake/OnEnable for a behaviour that was just added or whose object became active.
        internal static void Activate(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awakened)
            {
                if (Deferring) { if (!deferred.Contains(b)) deferred.Add(b); return; }
                b.awakened = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                // Only parameterless methods match, so a message that takes arguments in Unity,
                // such as OnApplicationPause(bool), is never found and Call returns null for it.
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        // Calls a message method found by name (any access level); exceptions are logged as the engine does.
        internal static object Call(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // Calls OnDrawGizmos and OnDrawGizmosSelected on every live behaviour (Gizmos draw nothing).
        public static void DrawGizmos()
        {
            foreach (var b in behaviours.ToList())
            {
                if (b.destroyed) continue;
                Call(b, "OnDrawGizmos");
                // Called for every live behaviour, whereas Unity calls OnDrawGizmosSelected only
                // for selected objects and calls gizmo messages only in the editor.
                Call(b, "OnDrawGizmosSelected");
            }
        }

        // The engine's mouse messages: OnMouseDown then OnMouseUp (and OnMouseUpAsButton) on the object's behaviours.
        public static void SendMouseUp(GameObject go)
        {
            // OnMouseUpAsButton goes out with every OnMouseUp here, whereas Unity sends it only
            // when the button is released over the same collider it was pressed on.
            foreach (var b in go.GetComponents<Behaviour>())
                if (Runs(b)) { Call(b, "OnMouseUp"); Call(b, "OnMouseUpAsButton"); }
        }

        public static void SendMouseDown(GameObject go)
        {
            foreach (var b in go.GetComponents<Behaviour>())
                if (Runs(b)) Call(b, "OnMouseDown");
        }
    }
}
