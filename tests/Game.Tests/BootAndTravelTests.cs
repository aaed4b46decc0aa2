/*
 * Tests booting the game and moving the player between scenes. Each test boots through
 * TestScene.Boot, sometimes with a preloaded SaveState or callbacks that add objects to the game
 * object or to the Town scene. It then drives frames with EngineHost and checks the active scene,
 * the game mode, where the player stands and faces, and the save's scene and gate. The helpers
 * build save states, boxed colliders, scene gates and spawn points. Arrive waits for a load to
 * finish. Walk steps the player frame by frame so that contact triggers fire on the way.
 */
using System.Collections.Generic;
using SaveSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using static ObjectMovement.IMovable;

public class BootAndTravelTests
{
    /// <summary>
    /// Each test sets this from its boot. The next three fields are filled inside boot callbacks so
    /// that later assertions can reach those objects.
    /// </summary>
    GameManager game;
    DialogueManager dialogue;
    InputAction interact;
    Animator arrow;

    /// <summary>
    /// Builds a SaveState asset pointing at one scene and gate. The tests use it both as a boot
    /// preload and directly through LoadSaveState.
    /// </summary>
    static SaveState State(string scene, string gate)
    {
        SaveState state = ScriptableObject.CreateInstance<SaveState>();
        state.save = new Save { scene = scene, gate = gate };
        return state;
    }

    /// <summary>
    /// Fails the test if loading hasn't ended and exploration mode hasn't returned within 300
    /// frames. Both conditions are checked together.
    /// </summary>
    void Arrive() => Assert.True(EngineHost.RunUntil(() => !game.IsLoading && game.Mode == GameManager.GameMode.exploration, 300));

    /// <summary>
    /// Compares the exact position. Spawn points are built at y 3, so this expects arrival to keep
    /// only their x, with y and z at 0.
    /// </summary>
    void AssertAt(float x, Direction look)
    {
        Assert.Equal(new Vector3(x, 0, 0), game.characterControl.transform.position);
        Assert.Equal(look, game.characterControl.LookDirection);
    }

    // The player's transform moves a little each frame, as the character controller moves it.
    void Walk(float x)
    {
        // Moves 0.25 per frame. From the Town gate at 12, Walk(20) takes 32 frames. The loop also
        // ends as soon as a load begins, so walking into a gate stops there.
        Transform player = game.characterControl.transform;
        while (player.position.x != x && !game.IsLoading)
        {
            player.position = new Vector3(Mathf.MoveTowards(player.position.x, x, 0.25f), player.position.y, player.position.z);
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// The 2×2×2 box spans x−1 to x+1. The trigger test passes layer 2, and the other callers keep
    /// layer 0.
    /// </summary>
    static T Box<T>(string name, float x, int layer = 0) where T : Component
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        return go.AddComponent<T>();
    }

    static SceneGate Gate(string name, float x, string scene, string gate)
    {
        // The gate's boxCollider field is pointed at the collider Box just added.
        SceneGate door = Box<SceneGate>(name, x);
        door.boxCollider = door.GetComponent<BoxCollider>();
        (door.targetScene, door.targetGate) = (scene, gate);
        return door;
    }

    static Spawnpoint Point(string name, float x, Spawnpoint.FaceDirection face)
    {
        Spawnpoint point = new GameObject(name).AddComponent<Spawnpoint>();
        // Height 3 is off the ground row; AssertAt shows that only x carries over.
        point.transform.position = new Vector3(x, 3, 0);
        point.faceDirection = face;
        return point;
    }

    [Fact]
    public void BootStartsTheSceneOrLoadsThePreloadedState()
    {
        // Without a preload, the boot stays in the Test scene.
        game = TestScene.Boot();
        Assert.Equal("Test", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);

        // With a preload, the boot goes to Town. The Town Gate spawn puts the player at x 12
        // facing left, as the other tests also expect.
        game = TestScene.Boot(preload: State("Town", "Gate"));
        Assert.Equal("Town", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        AssertAt(12, Direction.left);
        // The preload reference is emptied once used, so a later boot won't load it again.
        Assert.Null(SaveStateReference.PreloadSaveStateReference.saveState);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NewGameClickLoadsTheStartStateAtItsGateAndAnUnknownSceneChangesNothing()
    {
        OpeningScreenManager opening = null;
        game = TestScene.Boot(g =>
        {
            GameObject menu = new GameObject("OpeningScreen");
            opening = menu.AddComponent<OpeningScreenManager>();
            opening.startGameSaveState = State("Town", "Gate");
            opening.startButton = TestScene.Add<ButtonPlus>(menu, "StartButton");
            opening.startButton.onClick.AddPersistentListener(opening.NewGame);
        });
        Vector3 start = game.characterControl.transform.position;

        // An unknown scene only logs an error. The game stays in Test and in exploration, the
        // transition screen is open again, and the player hasn't moved.
        State("Nowhere", "Gate").LoadSaveState();
        EngineHost.RunFrames(40);
        Assert.Contains("Scene Nowhere doesn't exist", EngineHost.Errors);
        Assert.Equal("Test", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        Assert.False(game.IsLoading);
        Assert.True(game.transitionScreenManager.Open);
        Assert.Equal(start, game.characterControl.transform.position);

        // The click switches to loading mode within the same call, before any frame runs.
        opening.startButton.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal(GameManager.GameMode.loading, game.Mode);
        Arrive();
        Assert.Equal("Town", SceneManager.GetActiveScene().name);
        AssertAt(12, Direction.left);
        // After arrival the camera sits over the player's x, at height 2 and depth −10.
        Assert.Equal(new Vector3(12, 2, -10), game.cameraMovement.transform.position);
    }

    [Fact]
    public void TravelWaitsForTheScreenToCloseThenPlacesThePlayerAtTheGate()
    {
        LoadScene loader = null;
        game = TestScene.Boot(town: () =>
        {
            Point("East", -20, Spawnpoint.FaceDirection.right);
            loader = new GameObject("Exit").AddComponent<LoadScene>();
            (loader.targetScene, loader.targetGate) = ("Town", "Gate");
        });
        TransitionScreenManager screen = game.transitionScreenManager;

        game.MoveToScene("Town", "Gate");
        // A second request made while the first transition runs is dropped. The arrival below is
        // at Gate, not East.
        game.MoveToScene("Town,East");
        int frames = 0;
        // While the screen closes, the old scene stays active; closing takes at least 25 frames.
        for (; screen.Open; frames++)
        {
            Assert.Equal("Test", SceneManager.GetActiveScene().name);
            EngineHost.RunFrame();
        }
        Assert.True(frames >= 25, "closed after " + frames + " frames");
        Arrive();
        Assert.Equal("Town", SceneManager.GetActiveScene().name);
        AssertAt(12, Direction.left);
        Assert.Equal("Gate", game.save.gate);

        // The "Scene,Gate" form names both parts in one string, and the save takes on both.
        game.MoveToScene("Town,East");
        Arrive();
        AssertAt(-20, Direction.right);
        Assert.Equal(("Town", "East"), (game.save.scene, game.save.gate));

        // LoadScene travels to its own targetScene and targetGate.
        loader.Load();
        Arrive();
        AssertAt(12, Direction.left);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SceneGateByContactMovesUnlessAStartersConditionHolds()
    {
        DialogueNode node = ScriptableObject.CreateInstance<DialogueNode>();
        node.name = "Start";
        DialogueWait wait = ScriptableObject.CreateInstance<DialogueWait>();
        // A 10-second wait keeps the dialogue running through the 60 frames checked later.
        wait.duration = 10;
        node.elements.Add(wait);
        node.output = new BaseNode.Output(null);
        DialogueTree tree = ScriptableObject.CreateInstance<DialogueTree>();
        tree.nodes.Add(node);
        // The DialogueManager is added to the game object and also kept in a field for the Same
        // check.
        game = TestScene.Boot(g => g.dialogueManager = dialogue = TestScene.Add<DialogueManager>(g.gameObject, "Dialogue"), () =>
        {
            Point("East", -20, Spawnpoint.FaceDirection.right);
            SceneGate door = Gate("Door", 20, "Town", "East");
            door.useConditionnalOverrideDialogue = true;
            door.conditionnalDialogueStarters = new List<ConditionnalDialogueStarter> { new ConditionnalDialogueStarter
            {
                // While Key is unset, this starter doesn't take over the door. Once Key is true it
                // does, as the two halves of the test show.
                condtion = new Condition { variableType = VariableType.Null, variableA = "Key", testType = Condition.TestType.equal },
                dialogueTree = tree, startNode = "Start",
            } };
        });
        game.MoveToScene("Town", "Gate");
        Arrive();

        // The door spans x 19 to 21, so the walk ends in it with a load under way.
        Walk(20);
        Assert.True(game.IsLoading);
        Arrive();
        AssertAt(-20, Direction.right);

        // Now the starter's dialogue opens instead of travel. There is no load, the player stays
        // at 20, and the save keeps Gate.
        GameManager.SetVariable("Key", true);
        game.MoveToScene("Town", "Gate");
        Arrive();
        Walk(20);
        EngineHost.RunFrames(60);
        Assert.Same(dialogue, DialogueManager.activeDialogue);
        Assert.Equal(GameManager.GameMode.dialogue, game.Mode);
        Assert.False(game.IsLoading);
        Assert.Equal(new Vector3(20, 0, 0), game.characterControl.transform.position);
        Assert.Equal("Gate", game.save.gate);
    }

    [Fact]
    public void SceneGateByInteractionMovesOnlyOnTheInteractInput()
    {
        game = TestScene.Boot(g =>
        {
            InputManager input = g.gameObject.AddComponent<InputManager>();
            input.actionAsset = ScriptableObject.CreateInstance<InputActionAsset>();
            interact = input.actionAsset.AddActionMap("Player").AddAction("Interact");
            // The event runs only in exploration mode and calls the interaction manager's
            // Interact.
            var use = new InputManager.ModalActionEvent { gameMode = GameManager.GameModeMask.exploration, actionEvent = new UnityEvent<InputAction>() };
            use.actionEvent.AddPersistentListener(g.interractionManager.Interact);
            // Action index 0 is the Interact action, the only one the asset holds.
            input.inputs.Add(new InputManager.Input { action = 0, events = new List<InputManager.ModalActionEvent> { use } });
        }, () =>
        {
            Point("East", -20, Spawnpoint.FaceDirection.right);
            Gate("Porch", 20, "Town", "East").needsInterraction = true;
        });
        game.MoveToScene("Town", "Gate");
        Arrive();

        Walk(20);
        EngineHost.RunFrames(10);
        Assert.False(game.IsLoading);
        // Standing in a gate that needs interaction doesn't load. The interaction manager holds
        // that gate until input comes.
        Assert.Equal("Porch", game.interractionManager.Gate.name);

        // Pressing, running one frame, then releasing makes a single interact.
        interact.Press();
        EngineHost.RunFrame();
        interact.Release();
        Assert.True(game.IsLoading);
        Arrive();
        AssertAt(-20, Direction.right);
        // The gate reference is cleared after travel.
        Assert.Null(game.interractionManager.Gate);
    }

    [Fact]
    public void TriggersSetTheCheckpointAndShowTheArrowButNotOnArrival()
    {
        game = TestScene.Boot(town: () =>
        {
            // The trigger sits at x 12, where the player arrives. Arriving inside it must not move
            // the checkpoint, as the assertion after five frames shows.
            Box<SpawnPointTrigger>("Trigger", 12, 2).spawnpoint = Point("Checkpoint", 30, Spawnpoint.FaceDirection.right);
            DirectionnalArrow sign = Box<DirectionnalArrow>("Arrow", 18, 2);
            arrow = sign.animator = sign.gameObject.AddComponent<Animator>();
        });
        game.MoveToScene("Town", "Gate");
        Arrive();
        EngineHost.RunFrames(5);
        Assert.Equal("Gate", game.save.gate);

        // The arrow's box spans 17 to 19. At 17 the arrow shows, and at 21 it hides again.
        Walk(17);
        Assert.True(arrow.GetBool("Visible"));
        Walk(21);
        Assert.False(arrow.GetBool("Visible"));
        Assert.Equal("Gate", game.save.gate);

        // Walking back into the trigger sets the checkpoint one frame later. Load then reloads the
        // save and lands at x 30 facing right.
        Walk(12);
        EngineHost.RunFrame();
        Assert.Equal("Checkpoint", game.save.gate);
        _ = game.Load();
        Arrive();
        AssertAt(30, Direction.right);
    }
}
