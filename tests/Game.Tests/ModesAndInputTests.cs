/*
 * Tests how the game mode drives events and input: the mode change event, components that filter
 * UI events and input actions by a mode mask and an input type, tutorial variants of named input
 * events, cursor lock and visibility, and canvas helpers that follow the mouse or take the main
 * camera. Each test boots through TestScene.Boot, usually passing a lambda that adds the component
 * under test. It then changes the mode or input type and counts the listener calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;
using Mode = GameManager.GameMode;
using Mask = GameManager.GameModeMask;

public class ModesAndInputTests
{
    /// <summary>
    /// Setting the mode the game already has, through the property or the int overload of
    /// SetGameMode, is expected not to raise the event; only real changes are counted.
    /// </summary>
    [Fact]
    public void ModeFiresItsChangeEventOncePerChangeAndNotForTheSameMode()
    {
        GameManager game = TestScene.Boot();
        int fired = 0;
        game.GameModeChangeEvent += () => fired++;
        game.Mode = Mode.dialogue;
        Assert.Equal(1, fired);
        game.Mode = Mode.dialogue;
        game.SetGameMode((int)Mode.dialogue);
        Assert.Equal(1, fired);
        game.Mode = Mode.menu;
        Assert.Equal(2, fired);
    }

    /// <summary>
    /// The invoker's four events change the mode by name, by an unknown name and by int. An enabled
    /// count of 1 shows the invoker was enabled once during boot. The unknown name leaves the mode
    /// as it was. The watch reports only modes in its dialogue or menu mask, so exploration is
    /// never recorded; Distinct keeps the test independent of how many times each mode is reported.
    /// </summary>
    [Fact]
    public void SetGameModeFromAnEventInvokerReachesTheModeChangeEvents()
    {
        var seen = new List<Mode>();
        int enabled = 0;
        EventInvoker invoker = null;
        GameManager game = TestScene.Boot(g =>
        {
            var watch = new GameObject("ModeWatch").AddComponent<GameModeChangeEvent>();
            var changed = new UnityEvent<Mode>();
            changed.AddPersistentListener(m => seen.Add(m));
            watch.changeEvents = new[] { new GameModeChangeEvent.ChangeEvent { gameModeMask = Mask.dialogue | Mask.menu, changeEvent = changed } };
            invoker = new GameObject("Invoker").AddComponent<EventInvoker>();
            invoker.onEnable.AddPersistentListener(() => enabled++);
            invoker.eventA.AddPersistentListener(() => g.SetGameMode("dialogue"));
            invoker.eventB.AddPersistentListener(() => g.SetGameMode("nowhere"));
            invoker.eventC.AddPersistentListener(() => g.SetGameMode((int)Mode.menu));
            invoker.eventD.AddPersistentListener(() => g.SetGameMode("exploration"));
        });
        Assert.Equal(1, enabled);
        Assert.Empty(seen);

        invoker.InvokeA();
        EngineHost.RunFrame();
        Assert.Equal(Mode.dialogue, game.Mode);
        invoker.InvokeB();
        EngineHost.RunFrame();
        Assert.Equal(Mode.dialogue, game.Mode);
        invoker.InvokeC();
        EngineHost.RunFrame();
        Assert.Equal(Mode.menu, game.Mode);
        invoker.InvokeD();
        EngineHost.RunFrame();
        Assert.Equal(Mode.exploration, game.Mode);
        Assert.Equal(new[] { Mode.dialogue, Mode.menu }, seen.Distinct());
    }

    /// <summary>
    /// The trigger passes its events only in exploration or phone menu mode, and only for mouse and
    /// keyboard input. Leaving its modes fires the quit event, and entering one fires the enter
    /// event.
    /// </summary>
    [Fact]
    public void ModalEventTriggerPassesEventsOnlyInItsModesAndInputTypes()
    {
        ModalEventTrigger trigger = null;
        int clicks = 0, entered = 0, quit = 0;
        GameManager game = TestScene.Boot(g =>
        {
            trigger = new GameObject("Button").AddComponent<ModalEventTrigger>();
            trigger.gameMode = Mask.exploration | Mask.phoneMenu;
            trigger.inputType = GameManager.InputTypeMaskEnum.mouseKeyboard;
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            entry.callback.AddPersistentListener(d => clicks++);
            trigger.triggers.Add(entry);
            trigger.enterGameModeEvent.AddPersistentListener(() => entered++);
            trigger.quitGameModeEvent.AddPersistentListener(() => quit++);
        });
        void Click() => trigger.OnPointerClick(new PointerEventData(EventSystem.current));
        // The enter count is reset after boot, so only the phoneMenu entry below is counted.
        entered = 0;

        Click();
        Assert.Equal(1, clicks);
        game.SetGameMode("dialogue");
        // Moving from exploration to dialogue leaves the mask's modes, which fires quit once.
        Assert.Equal(1, quit);
        Click();
        Assert.Equal(1, clicks);
        game.SetGameMode("phoneMenu");
        Assert.Equal(1, entered);
        Click();
        Assert.Equal(2, clicks);
        // The mode is right but the input type is wrong, so the click is dropped.
        game.InputType = GameManager.InputTypeEnum.gamepad;
        Click();
        Assert.Equal(2, clicks);
    }

    /// <summary>
    /// Action index 1 is Interact, the second action added to the map. Each listener is tied to a
    /// mode mask. The press in exploration reaches walk only. In dialogue, the release and the
    /// frame after it give two talk calls. In filter mode no listener's mask matches, so nothing is
    /// added.
    /// </summary>
    [Fact]
    public void InputManagerCallsAnActionsListenersOnlyInTheirModes()
    {
        var calls = new List<string>();
        InputAction interact = null;
        GameManager game = TestScene.Boot(g =>
        {
            var asset = ScriptableObject.CreateInstance<InputActionAsset>();
            InputActionMap map = asset.AddActionMap("Player");
            map.AddAction("Move");
            interact = map.AddAction("Interact");
            var manager = new GameObject("Input").AddComponent<InputManager>();
            manager.actionAsset = asset;
            manager.inputs.Add(new InputManager.Input { action = 1, events = new List<InputManager.ModalActionEvent> { Listener(Mask.exploration, "walk", calls), Listener(Mask.dialogue | Mask.menu, "talk", calls) } });
        });

        interact.Press();
        EngineHost.RunFrame();
        Assert.Equal(new[] { "walk:Interact" }, calls);
        game.SetGameMode("dialogue");
        EngineHost.RunFrame();
        interact.Release();
        EngineHost.RunFrame();
        EngineHost.RunFrame();
        Assert.Equal(new[] { "walk:Interact", "talk:Interact", "talk:Interact" }, calls);
        game.SetGameMode("filter");
        interact.Press();
        EngineHost.RunFrames(3);
        Assert.Equal(3, calls.Count);
    }

    /// <summary>
    /// Records the tag and the action name, so the list shows which listener ran and for which
    /// action.
    /// </summary>
    static InputManager.ModalActionEvent Listener(Mask mask, string tag, List<string> calls)
    {
        var e = new InputManager.ModalActionEvent { gameMode = mask, actionEvent = new UnityEvent<InputAction>() };
        e.actionEvent.AddPersistentListener(a => calls.Add(tag + ":" + a.name));
        return e;
    }

    /// <summary>
    /// Next has tutorial variants and differentEventsInTutorials set; Back has that flag unset.
    /// Outside tutorial mode, Next runs its base event. In tutorial mode it runs a variant: the
    /// combined cards-and-spookypedia one before any type is set, for the spookypedia type and
    /// after the unknown name, and the filters one for the filters type. Back keeps its base event,
    /// and an unknown event name does nothing and logs no error.
    /// </summary>
    [Fact]
    public void PoltrInputManagerInvokesNamedEventsWithTheirTutorialVariants()
    {
        var calls = new List<string>();
        PoltrInputManager poltr = null;
        GameManager game = TestScene.Boot(g =>
        {
            poltr = new GameObject("PoltrInput").AddComponent<PoltrInputManager>();
            poltr.inputEvents = new List<PoltrInputManager.InputEvent>
            {
                Named("Next", true, calls, PoltrInputManager.TutorialTypeFlags.cards | PoltrInputManager.TutorialTypeFlags.spookypedia, PoltrInputManager.TutorialTypeFlags.filters),
                Named("Back", false, calls, PoltrInputManager.TutorialTypeFlags.everything),
            };
        });
        void invoke(string name) => poltr.InvokeInputEvent(name);

        invoke("Next");
        Assert.Equal(new[] { "Next" }, calls);
        game.SetGameMode("tutorial");
        calls.Clear();
        invoke("Next");
        poltr.SetTutorialType("filters");
        invoke("Next");
        poltr.SetTutorialType((int)PoltrInputManager.TutorialType.spookypedia);
        invoke("Next");
        poltr.SetTutorialType("Unknown");
        invoke("Next");
        invoke("Back");
        invoke("Missing");
        Assert.Equal(new[] { "Next.cards, spookypedia", "Next.filters", "Next.cards, spookypedia", "Next.cards, spookypedia", "Back" }, calls);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Each variant logs the name plus the flags' text. The expected "cards, spookypedia" is the
    /// comma-separated form Enum.ToString gives a combined flags value.
    /// </summary>
    static PoltrInputManager.InputEvent Named(string name, bool different, List<string> calls, params PoltrInputManager.TutorialTypeFlags[] variants)
    {
        var e = new PoltrInputManager.InputEvent { name = name, baseEvent = new UnityEvent(), differentEventsInTutorials = different, tutorialEvents = new List<PoltrInputManager.TutorialEvent>() };
        e.baseEvent.AddPersistentListener(() => calls.Add(name));
        foreach (var flags in variants)
        {
            var t = new PoltrInputManager.TutorialEvent { tutorialEvent = new UnityEvent(), tutorialType = flags };
            t.tutorialEvent.AddPersistentListener(() => calls.Add(name + "." + flags));
            e.tutorialEvents.Add(t);
        }
        return e;
    }

    /// <summary>
    /// Under filter mode, a gamepad locks the cursor, and mouse and keyboard unlock it while it
    /// stays hidden. Exploration shows the cursor. After the component is disabled with a gamepad
    /// selected, the lock is expected to be off.
    /// </summary>
    [Fact]
    public void CursorManagerLocksForAGamepadAndHidesInFilterMode()
    {
        CursorManager cursor = null;
        GameManager game = TestScene.Boot(g => cursor = new GameObject("Cursor").AddComponent<CursorManager>());
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        game.SetGameMode("filter");
        game.InputType = GameManager.InputTypeEnum.gamepad;
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        game.InputType = GameManager.InputTypeEnum.mouseKeyboard;
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Cursor.visible);

        game.SetGameMode("exploration");
        game.InputType = GameManager.InputTypeEnum.keyboard;
        Assert.True(Cursor.visible);
        game.InputType = GameManager.InputTypeEnum.gamepad;
        cursor.enabled = false;
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    /// <summary>
    /// Inside the canvas, the follower sits exactly on the mouse. Out of range, x is clamped from
    /// −300 to 5 and y from 5000 to 1075.
    /// </summary>
    [Fact]
    public void FollowCursorKeepsItsObjectUnderTheMouseInsideTheCanvas()
    {
        Transform follower = null;
        TestScene.Boot(g =>
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.AddComponent<Canvas>();
            var pointer = new GameObject("Pointer", typeof(RectTransform));
            pointer.transform.SetParent(canvas.transform);
            pointer.AddComponent<FollowCursor>().canvas = (RectTransform)canvas.transform;
            follower = pointer.transform;
        });

        Input.mousePosition = new Vector3(480, 810, 0);
        EngineHost.RunFrame();
        Assert.Equal(480f, follower.position.x, 3);
        Assert.Equal(810f, follower.position.y, 3);

        Input.mousePosition = new Vector3(-300, 5000, 0);
        EngineHost.RunFrame();
        Assert.Equal(5f, follower.position.x, 3);
        Assert.Equal(1075f, follower.position.y, 3);
    }

    /// <summary>
    /// After a move to the Town scene, the canvas on the active object gets the cameraMovement
    /// camera, while the one on the deactivated object gets none. The town callback builds both
    /// objects, and 600 frames bound the wait for loading to end and exploration to return.
    /// </summary>
    [Fact]
    public void GiveMainCameraToCanvasGivesTheCameraToTheNewScenesActiveCanvases()
    {
        Canvas shown = null, hidden = null;
        GameManager game = TestScene.Boot(town: () =>
        {
            shown = new GameObject("UI").AddComponent<Canvas>();
            shown.gameObject.AddComponent<GiveMainCameraToCanvas>().canvas = shown;
            var off = new GameObject("HiddenUI");
            hidden = off.AddComponent<Canvas>();
            off.AddComponent<GiveMainCameraToCanvas>().canvas = hidden;
            off.SetActive(false);
        });

        _ = game.MoveToScene("Town");
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading && game.Mode == Mode.exploration, 600));
        Assert.Same(game.cameraMovement.cam, shown.worldCamera);
        Assert.Null(hidden.worldCamera);
    }
}
