using System;
using SaveSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the engine would load them: the GameManager prefab with the parts that its Awake,
/// OnEnable and Load use, plus whatever a test adds.
/// </summary>
static class TestScene
{
    public const string Main = "Assets/Scenes/Test.unity";
    public const string Town = "Assets/Scenes/Town.unity";

    /// <summary>
    /// Resets the engine, registers the test scene (GameManager + extra) and Town, loads the test scene
    /// and runs frames until the boot has put the game in exploration.
    /// </summary>
    public static GameManager Boot(Action<GameManager> extra = null, Action town = null, SaveState preload = null)
    {
        EngineHost.Reset();
        var reference = ScriptableObject.CreateInstance<SaveStateReference>();
        reference.saveState = preload;
        EngineHost.RegisterResource("PreloadSaveStateReference", reference);
        EngineHost.RegisterScene(Main, () =>
        {
            GameManager game = BuildGameManager();
            extra?.Invoke(game);
        });
        EngineHost.RegisterScene(Town, () =>
        {
            GameObject ground = new GameObject("Ground");
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 10);
            Spawnpoint gate = new GameObject("Gate").AddComponent<Spawnpoint>();
            gate.transform.position = new Vector3(12, 3, 0);
            gate.faceDirection = Spawnpoint.FaceDirection.left;
            town?.Invoke();
        });
        EngineHost.LoadScene(Main);
        EngineHost.RunUntil(() => GameManager.Instance && !GameManager.Instance.IsLoading
            && GameManager.Instance.Mode == GameManager.GameMode.exploration, 300);
        return GameManager.Instance;
    }

    public static GameManager BuildGameManager()
    {
        GameObject root = new GameObject("GameManager");
        GameManager game = root.AddComponent<GameManager>();
        game.eventSystem = Child(root, "EventSystem").AddComponent<EventSystem>();
        game.eventSystemHelper = game.eventSystem.gameObject.AddComponent<EventSystemHelper>();
        game.interractionManager = root.AddComponent<InterractionManager>();
        game.valueGetterManager = root.AddComponent<ValueGetterManager>();
        game.transitionScreenManager = Child(root, "TransitionScreen").AddComponent<TransitionScreenManager>();
        game.transitionAnimator = Child(root, "Curtains").AddComponent<Animator>();
        game.characterControl = Child(root, "Player").AddComponent<CharacterControl>();
        GameObject camera = Child(root, "Main Camera");
        game.cameraMovement = camera.AddComponent<CameraMovement>();
        game.cameraMovement.cam = camera.AddComponent<Camera>();
        return game;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();
}
