using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using SaveSystem;

// The engine's part of starting the game, and no more: the scenes as the engine would load them from
// the build settings, the opening scene loaded first, then frames. The game's own scripts do the rest.
static class Program
{
    const string TownGate = "FromOpening";
    const int MaxFrames = 600;

    static int Main()
    {
        EngineHost.Reset();
        // Resources/PreloadSaveStateReference.asset: holds no state, so GameManager starts the scene as it is.
        EngineHost.RegisterResource("PreloadSaveStateReference", ScriptableObject.CreateInstance<SaveStateReference>());
        EngineHost.RegisterScene("Assets/Scenes/Opening.unity", BuildOpening);
        EngineHost.RegisterScene("Assets/Scenes/Town.unity", BuildTown);

        EngineHost.LoadScene("Assets/Scenes/Opening.unity");
        EngineHost.RunFrames(2);
        GameManager game = GameManager.Instance;
        Say("booted: scene " + SceneManager.GetActiveScene().name + ", mode " + game.Mode);

        // The EventSystem's part of a left click on the start button.
        OpeningScreenManager opening = UnityEngine.Object.FindObjectOfType<OpeningScreenManager>();
        opening.startButton.OnPointerClick(new PointerEventData(EventSystem.current));
        Say("clicked " + opening.startButton.name);

        int frame = Time.frameCount;
        if (!EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Town", MaxFrames))
        {
            return Fail("Town was not loaded");
        }
        Say("scene loaded: " + SceneManager.GetActiveScene().path + " after " + (Time.frameCount - frame) + " frames");

        Spawnpoint gate = null;
        bool arrived = EngineHost.RunUntil(() =>
        {
            gate = Spawnpoint.activeSpawnPoints.Find(spawnpoint => spawnpoint.name == game.save.gate);
            return !game.IsLoading && game.Mode == GameManager.GameMode.exploration && gate != null
                && game.characterControl.transform.position == gate.SpawnPosition();
        }, MaxFrames - (Time.frameCount - frame));
        if (!arrived)
        {
            return Fail("the game did not reach exploration at gate " + game.save.gate + " (mode " + game.Mode + ")");
        }
        Say("mode: " + game.Mode + ", after " + (Time.frameCount - frame) + " frames");
        Say("position: " + game.characterControl.transform.position + " at gate " + gate.name + ", facing " + game.characterControl.LookDirection);
        if (EngineHost.Errors.Count > 0)
        {
            Say(EngineHost.Errors.Count + " errors logged on the way");
        }
        return 0;
    }

    // Opening.unity: the GameManager prefab, whose children (event system, transition screen, player,
    // camera) stay with it from scene to scene, and the opening menu.
    static void BuildOpening()
    {
        GameObject root = new GameObject("GameManager");
        GameManager game = root.AddComponent<GameManager>();
        game.eventSystem = Child(root, "EventSystem").AddComponent<EventSystem>();
        game.eventSystemHelper = game.eventSystem.gameObject.AddComponent<EventSystemHelper>();
        game.interractionManager = root.AddComponent<InterractionManager>();
        game.transitionScreenManager = Child(root, "TransitionScreen").AddComponent<TransitionScreenManager>();
        game.transitionAnimator = Child(root, "Curtains").AddComponent<Animator>();
        game.characterControl = Child(root, "Player").AddComponent<CharacterControl>();
        GameObject camera = Child(root, "Main Camera");
        game.cameraMovement = camera.AddComponent<CameraMovement>();
        game.cameraMovement.cam = camera.AddComponent<Camera>();

        GameObject menu = new GameObject("OpeningScreen");
        OpeningScreenManager opening = menu.AddComponent<OpeningScreenManager>();
        opening.startGameSaveState = ScriptableObject.CreateInstance<SaveState>();
        opening.startGameSaveState.save = new Save { scene = "Town", gate = TownGate };
        opening.startButton = Child(menu, "StartButton").AddComponent<ButtonPlus>();
        opening.startButton.onClick.AddPersistentListener(opening.NewGame);
    }

    // Town.unity: the ground and the spawn point that the opening's save names.
    static void BuildTown()
    {
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 10);

        GameObject gate = new GameObject(TownGate);
        gate.transform.position = new Vector3(12, 3, 0);
        gate.AddComponent<Spawnpoint>().faceDirection = Spawnpoint.FaceDirection.left;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static void Say(string line) => Console.WriteLine("[example] " + line);

    static int Fail(string reason)
    {
        Say("FAILED: " + reason);
        return 1;
    }
}
