/*
 * Runs the dialogue system end to end inside a booted test scene, with no real assets. Boot builds
 * a GameManager whose main DialogueManager has every UI part: text box, name tag, portraits,
 * pointer, choice box and background container. It also adds two bare managers and a "Shake"
 * command that records each parameter it gets. The tree-builder helpers create nodes and elements
 * in memory, so each test can put a DialogueTree together, start it on a manager, and step frames
 * through EngineHost until a condition holds. Every test calls Boot first, because the fields and
 * the commands list are only wired up there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class DialogueTests
{
    /// <summary>
    /// The line is long enough that revealing it takes visible time; comparing maxVisibleCharacters
    /// with Long.Length is how the first test tells when every letter is showing.
    /// </summary>
    const string Long = "Hello there, traveller. Mind the stairs, they creak.";
    GameManager game;
    DialogueManager dm;
    TMP_Text text;
    SimpleChoiceBox choices;
    DialogueDisplayManager visuals;
    /// <summary>
    /// Each parameter the Shake command receives is added here in call order, so a test can compare
    /// the whole sequence, for example { "hard", "end" }.
    /// </summary>
    readonly List<string> commands = new List<string>();

    // The main manager with every UI part, the two others bare, a command "Shake" that keeps its action running for "hard".
    void Boot(Action<GameObject> more = null) => game = TestScene.Boot(g =>
    {
        GameObject root = g.gameObject;
        CommandManager cm = g.commandManager = root.AddComponent<CommandManager>();
        var shake = new UnityEvent<string>();
        // Only "hard" calls StartAction, which keeps the command manager's action open until a
        // test calls EndAction. This is what lets a test watch the dialogue wait on a command
        // whose waitForActionToEnd is set.
        shake.AddListener(p => { commands.Add(p); if (p == "hard") cm.StartAction(); });
        cm.commands["Shake"] = shake;
        g.dialogueManager = dm = TestScene.Add<DialogueManager>(root, "Dialogue");
        // The simple and center managers stay bare: the tutorial test and the CenterBox starter
        // only need them to exist as targets on the GameManager.
        g.simpleDialogueManager = TestScene.Add<DialogueManager>(root, "Simple");
        g.centerDialogueBoxManager = TestScene.Add<DialogueManager>(root, "Center");
        GameObject box = dm.dialogueBox = TestScene.Child(dm.gameObject, "Box");
        dm.textBox = TestScene.Child(box, "TextBox");
        DialogueBoxDisplay display = dm.dialogueBoxDisplay = dm.textBox.AddComponent<DialogueBoxDisplay>();
        display.dialogueManager = dm;
        display.textMesh = text = TestScene.Add<TextMeshProUGUI>(dm.textBox, "Text");
        display.onlyOneSoundAtOnce = true;
        // A single Default group holding one tiny generated clip gives the display something to
        // play for each letter; together with onlyOneSoundAtOnce, this is what the blip test
        // measures.
        display.soundList.soundGroups = new[] { new SoundGroup { name = "Default", sounds = new List<Sound> { new Sound(AudioClip.Create("Blip", 2, 1, 60, false)) } } };
        NameTagManager tag = dm.nameTagManager = TestScene.Add<NameTagManager>(box, "NameTag");
        tag.container = TestScene.Child(tag.gameObject, "Container");
        tag.label = TestScene.Add<TextMeshProUGUI>(tag.container, "Label");
        DialoguePortraitManager portraits = dm.portraitManager = TestScene.Add<DialoguePortraitManager>(box, "Portraits");
        portraits.playerCharacterPortrait = Portrait(portraits.gameObject, "Player");
        portraits.interlocutorPortrait = Portrait(portraits.gameObject, "Interlocutor");
        // The zone is created with a RectTransform so that the casts below succeed; a plain
        // Transform would make the RectTransform cast throw.
        GameObject zone = new GameObject("Pointer", typeof(RectTransform));
        zone.transform.SetParent(box.transform);
        dm.pointer = zone.AddComponent<UIPointerToTarget>();
        dm.pointer.pointerZone = (RectTransform)zone.transform;
        dm.pointer.pointer = (RectTransform)new GameObject("Arrow", typeof(RectTransform)).transform;
        dm.pointer.pointer.SetParent(zone.transform);
        // The target name matches the Ghost speaker, and the first test expects the pointer arrow
        // to be active while Ghost talks.
        TestScene.Add<PointerTarget>(root, "GhostTarget").targetName = "Ghost";
        choices = dm.choiceBox = TestScene.Add<SimpleChoiceBox>(box, "Choices");
        choices.optionsContainer = TestScene.Child(choices.gameObject, "Options");
        choices.options = new List<ButtonPlus>();
        // Three buttons are enough for the branch test, which shows one definitive choice and two
        // investigation choices at once.
        for (int i = 0; i < 3; i++)
        {
            ButtonPlus button = TestScene.Add<ButtonPlus>(choices.optionsContainer, "Option" + i);
            button.label = TestScene.Add<TextMeshProUGUI>(button.gameObject, "Label");
            choices.options.Add(button);
        }
        // The options and the box start hidden, so a test can assert that the manager itself shows
        // them.
        choices.optionsContainer.SetActive(false);
        box.SetActive(false);
        visuals = dm.displayManager = TestScene.Add<DialogueDisplayManager>(dm.gameObject, "Visuals");
        visuals.backgroundContainer = TestScene.Child(visuals.gameObject, "Backgrounds").transform;
        visuals.imageContainer = TestScene.Child(visuals.gameObject, "Image");
        visuals.image = visuals.imageContainer.AddComponent<Image>();
        // The extra callback runs after all the standard wiring, so a test can add its own objects
        // (the SceneGate) in the same boot.
        more?.Invoke(root);
    });

    static DialoguePortrait Portrait(GameObject parent, string name)
    {
        DialoguePortrait portrait = TestScene.Add<DialoguePortrait>(parent, name);
        // The portrait serves as its own container and carries its own Animator.
        portrait.container = portrait.gameObject;
        portrait.containerAnimator = portrait.gameObject.AddComponent<Animator>();
        return portrait;
    }

    #region Tree builder
    /// <summary>
    /// Names matter here: tree and node names form saved keys such as "Nodes.Talk.Start", and the
    /// choice builder reuses the line as the name.
    /// </summary>
    static T New<T>(string name = "") where T : ScriptableObject
    {
        T o = ScriptableObject.CreateInstance<T>();
        o.name = name;
        return o;
    }
    /// <summary>
    /// Out(null) is an output with no target; Node gives every node this output by default, and the
    /// tests expect the dialogue to end there.
    /// </summary>
    static BaseNode.Output Out(BaseNode node) => new BaseNode.Output(node);
    static DialogueTree Tree(string name, params BaseNode[] nodes)
    {
        DialogueTree tree = New<DialogueTree>(name);
        tree.nodes.AddRange(nodes);
        return tree;
    }
    static DialogueNode Node(string name, params DialogueElement[] elements)
    {
        DialogueNode node = New<DialogueNode>(name);
        node.elements.AddRange(elements);
        node.output = Out(null);
        return node;
    }
    static DialogueLine Line(string line)
    {
        DialogueLine element = New<DialogueLine>();
        element.line = line;
        return element;
    }
    static DialogueWait Wait(float duration, bool hide = false)
    {
        DialogueWait wait = New<DialogueWait>();
        (wait.duration, wait.hideDialogueBox) = (duration, hide);
        return wait;
    }
    static SetVariable Set(string variable, string value, VariableType type = VariableType.String)
    {
        SetVariable set = New<SetVariable>();
        (set.variable, set.value, set.type) = (variable, value, type);
        return set;
    }
    /// <summary>
    /// With the Null variable type, equal means the variable is present. For example,
    /// Exists("Seen") passes only after "Seen" is set, and Exists("Never", false) passes while
    /// "Never" stays unset.
    /// </summary>
    static Condition Exists(string variable, bool exists = true) => new Condition
    {
        variableType = VariableType.Null, variableA = variable,
        testType = exists ? Condition.TestType.equal : Condition.TestType.notEqual,
    };
    static DialogueChoice Choice(string line, BaseNode to)
    {
        DialogueChoice choice = New<DialogueChoice>(line);
        (choice.choiceLine, choice.output) = (line, Out(to));
        return choice;
    }
    /// <summary>
    /// Every command targets the Shake command and waits for its action, so "hard" holds the
    /// dialogue while other parameters let it go on.
    /// </summary>
    static DialogueCommand Command(string parametre, DialogueCommand.Type type = DialogueCommand.Type.ImmediateAction)
    {
        DialogueCommand command = New<DialogueCommand>();
        (command.commandeName, command.parametre, command.type, command.waitForActionToEnd) = ("Shake", parametre, type, true);
        return command;
    }
    static DialogueDisplay Background(string name, bool animated)
    {
        GameObject prefab = new GameObject(name);
        // Only animated backgrounds get a BackgroundDestroyer with an Animator; the first test
        // expects such a clone to get an "Exit" trigger and then vanish, while a plain one stays.
        if (animated) prefab.AddComponent<BackgroundDestroyer>().animator = prefab.AddComponent<Animator>();
        DialogueDisplay display = New<DialogueDisplay>();
        (display.displayType, display.prefab) = (DialogueDisplay.DisplayType.background, prefab);
        return display;
    }
    // Letters appear on real-time delays: wait on the clock, not on a frame count.
    static bool Within(int ms, Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The frame limit is int.MaxValue, so only the clock stops the loop. The trailing done()
        // returns false on a timeout: a condition that holds after 2000 ms of a 3000 ms budget
        // gives true, one that never holds gives false after 3000 ms.
        return EngineHost.RunUntil(() => done() || clock.ElapsedMilliseconds > ms, int.MaxValue) && done();
    }
    /// <summary>
    /// An absent variable gives null, so Assert.Equal fails with a readable mismatch instead of
    /// throwing.
    /// </summary>
    static string Saved(string name) => GameManager.HasString(name, out string value) ? value : null;
    #endregion

    [Fact]
    public void TreePlaysItsElementsWithThePlayersPressesToItsEnd()
    {
        Boot();
        Character ghost = New<Character>("Ghost");
        ghost.visual = new GameObject("GhostVisual");
        DefineSpeaker speaker = New<DefineSpeaker>();
        speaker.speaker = ghost;
        DialogueDisplay crypt = Background("Crypt", true);
        // The second node chains a held command, an animated background, a plain background, an
        // end-of-dialogue command and a closing line, all in that order.
        DialogueNode second = Node("Second", Command("hard"), crypt, Background("Attic", false), Command("end", DialogueCommand.Type.EndDialogueAction), Line("Bye."));
        SetVariable count = Set("Count", "1", VariableType.Number);
        count.numberOperation = SetVariable.NumberOperation.add;
        VariableTest test = New<VariableTest>();
        (test.condition.variableType, test.condition.variableA, test.condition.variableB, test.output) = (VariableType.Number, "Count", "1", Out(second));
        DialogueNode start = Node("Start", speaker, Line(Long), Wait(.5f, true), count, test, Line("Skipped"));
        // Saving the visit makes StartDialogue record "Nodes.Talk.Start", the key checked just
        // below.
        start.saveNodeVisit = true;

        dm.StartDialogue(Tree("Talk", start, second), "Start");
        Assert.Same(dm, DialogueManager.activeDialogue);
        Assert.Equal(GameManager.GameMode.dialogue, game.Mode);
        Assert.True(GameManager.HasVariable("Nodes.Talk.Start"));
        // The line must be set and at least four letters showing, which proves the reveal has
        // started without waiting for it to finish.
        Assert.True(Within(3000, () => text.text == Long && text.maxVisibleCharacters >= 4));
        Assert.True(dm.dialogueBox.activeSelf && dm.nameTagManager.container.activeSelf);
        Assert.Equal("Ghost", dm.nameTagManager.LabelText);
        Assert.Equal("Ghost", dm.portraitManager.interlocutorPortrait.characterName);
        Assert.True(dm.pointer.pointer.gameObject.activeSelf);

        // With the speed raised, pressing Proceed while the line is still appearing must end with
        // every letter visible. The speed is then set back so later lines reveal slowly again.
        dm.dialogueBoxDisplay.textSpeed = 60000;
        dm.Proceed();
        Assert.True(Within(3000, () => text.maxVisibleCharacters > Long.Length));
        dm.dialogueBoxDisplay.textSpeed = 1;
        EngineHost.RunFrames(3);
        Assert.True(dm.dialogueBox.activeSelf);
        // The second press moves on to the half-second wait, which hides the box.
        dm.Proceed();
        EngineHost.RunFrames(2);
        Assert.False(dm.dialogueBox.activeSelf);
        // Within 60 frames the wait ends, Count is added, the test jumps to the second node, and
        // the held "hard" command fires.
        Assert.True(EngineHost.RunUntil(() => commands.Count == 1, 60));
        Assert.Equal("hard", commands[0]);
        Assert.True(GameManager.HasNumber("Count", out float counted) && counted == 1);
        Assert.True(dm.dialogueBox.activeSelf);
        Assert.NotEqual("Skipped", text.text);

        // While "hard" keeps its action open, the dialogue must not go on, so no background has
        // appeared yet.
        EngineHost.RunFrames(5);
        Assert.Equal(0, visuals.backgroundContainer.childCount);
        // Ending the action releases the dialogue. The crypt is spawned and then replaced by the
        // attic before "Bye." shows.
        game.commandManager.EndAction();
        Assert.True(EngineHost.RunUntil(() => text.text == "Bye.", 30));
        Animator cryptClone = visuals.backgroundContainer.GetChild(0).GetComponent<Animator>();
        Assert.True(cryptClone.IsTriggerSet("Exit"));
        Assert.True(EngineHost.RunUntil(() => visuals.backgroundContainer.childCount == 1 && visuals.backgroundContainer.GetChild(0).name.StartsWith("Attic"), 60));
        // Unity's overloaded == makes a destroyed object compare equal to null, which is how the
        // crypt clone's removal is checked.
        Assert.True(cryptClone == null);
        Assert.True(Within(3000, () => text.maxVisibleCharacters > 4));
        dm.Proceed();
        // The last press ends the dialogue; the "end" command, being an end-of-dialogue action, is
        // expected to run only then.
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));

        Assert.Equal(new[] { "hard", "end" }, commands);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        Assert.False(dm.dialogueBox.activeSelf || dm.nameTagManager.container.activeSelf || dm.pointer.pointer.gameObject.activeSelf);
        Assert.Equal("", dm.portraitManager.interlocutorPortrait.characterName);
        EngineHost.RunFrame();
        // One more frame lets the attic background be cleared after the dialogue ends.
        Assert.Equal(0, visuals.backgroundContainer.childCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BranchButtonsTakeDefinitiveThenInvestigationChoicesAndRecordIsSaved()
    {
        Boot();
        DialogueNode right = Node("Right", Set("Picked", "right"));
        DialogueNode ask = Node("Ask"), look = Node("Look", Set("Looked", "yes")), listen = Node("Listen", Set("Listened", "yes"));
        // Look and Listen both lead back to Ask, so investigating returns to the same branch with
        // its record updated.
        look.output = listen.output = Out(ask);
        DialogueBranch branch = New<DialogueBranch>();
        branch.Definitive.Add(Choice("Go right", right));
        branch.Investigation.AddRange(new[] { Choice("Look around", look), Choice("Listen", listen) });
        (branch.defaultPicture, branch.quit) = (Out(null), Out(null));
        ask.elements.Add(branch);
        // The record key joins tree, node and investigation slot:
        // "Nodes.<tree>.<node>.Investigation0".
        const string record = "Nodes.Crossroads.Ask.Investigation0";

        dm.StartDialogue(Tree("Crossroads", ask, right, look, listen), "Ask");
        Assert.True(EngineHost.RunUntil(() => choices.optionsContainer.activeSelf, 10));
        // Definitive choices come first, then investigation choices in their list order.
        Assert.Equal(new[] { "Go right", "Look around", "Listen" }, choices.options.Select(o => o.label.text));
        // The saved record has an _alreadySeen section listing investigation indices 0 and 1,
        // followed by an empty _visited section.
        Assert.Equal("_alreadySeen|0|1|_visited|", Saved(record));

        // Button 2 is "Listen", investigation index 1, so "1|" is expected to be added after
        // _visited.
        choices.options[2].OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(EngineHost.RunUntil(() => GameManager.HasVariable("Listened") && choices.optionsContainer.activeSelf, 10));
        Assert.False(GameManager.HasVariable("Looked"));
        Assert.Equal("_alreadySeen|0|1|_visited|1|", Saved(record));

        // The definitive choice leaves the branch; its node sets "Picked" and the dialogue ends at
        // its empty output.
        choices.options[0].OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
        Assert.Equal("right", Saved("Picked"));
        Assert.False(choices.optionsContainer.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FadeToBlackCommandRunsBehindTheClosedScreenThenOpensIt()
    {
        Boot();
        Animator curtain = game.transitionScreenManager.animator = game.transitionScreenManager.gameObject.AddComponent<Animator>();
        float closureWhenRun = -1;
        int typeWhenRun = -1;
        // The listener captures the curtain's closure and transition type at the exact moment the
        // command runs.
        game.commandManager.commands["Shake"].AddListener(p => (closureWhenRun, typeWhenRun) = (curtain.GetFloat("Closure"), curtain.GetInteger("TransitionType")));
        DialogueCommand command = Command("soft");
        command.fadeToBlack = true;

        dm.StartDialogue(Tree("Dark", Node("Start", command)), "Start");
        EngineHost.RunFrames(2);
        Assert.Empty(commands);
        // Two frames in, the command has not run yet, but the curtain has already been switched to
        // the Fade transition.
        Assert.Equal((int)TransitionScreenManager.TransitionType.Fade, curtain.GetInteger("TransitionType"));
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 120));
        Assert.Equal(new[] { "soft" }, commands);
        // A closure of 1 when the command ran means it ran behind a fully closed screen.
        Assert.Equal(1, closureWhenRun);
        Assert.True(EngineHost.RunUntil(() => curtain.GetFloat("Closure") == 0, 120));

        // An end command runs behind the same fade once the dialogue is over.
        DialogueCommand last = Command("last", DialogueCommand.Type.EndDialogueAction);
        last.fadeToBlack = true;
        // The curtain is set to Slide first, so seeing Fade again proves the end command sets the
        // transition itself.
        curtain.SetInteger("TransitionType", (int)TransitionScreenManager.TransitionType.Slide);
        dm.StartDialogue(Tree("Leave", Node("Start", last)), "Start");
        Assert.True(EngineHost.RunUntil(() => commands.Count == 2, 120));
        Assert.False(DialogueManager.InDialogue);
        // The end command also ran after the dialogue had ended, with the screen closed and the
        // type set to Fade.
        Assert.Equal((1f, (int)TransitionScreenManager.TransitionType.Fade), (closureWhenRun, typeWhenRun));
        Assert.True(EngineHost.RunUntil(() => curtain.GetFloat("Closure") == 0, 120));
        Assert.Empty(EngineHost.Errors);
    }

    // PicturesManager and PoltrManager sit on an inactive object: their Awake (folders, savables, menu) is not needed here.
    [Fact]
    public void PhonePictureChoiceAndCloseButtonQuitOrSkip()
    {
        Boot();
        GameObject phone = new GameObject("Phone");
        phone.SetActive(false);
        PicturesManager pictures = game.picturesManager = phone.AddComponent<PicturesManager>();
        PoltrManager poltr = game.poltrManager = phone.AddComponent<PoltrManager>();
        poltr.animator = phone.AddComponent<Animator>();
        // The phone starts in pictures mode; a quit is expected to switch it to hidden.
        poltr.Mode = PoltrManager.PoltrMode.pictures;
        DialogueNode Went(string to) => Node(to, Set("Went", to));
        DialogueNode ghost = Went("Ghost"), other = Went("Other"), quit = Went("Quit"), skip = Went("Skip");
        ChoiceNode show = New<ChoiceNode>("Show"), noQuit = New<ChoiceNode>("ShowNoQuit");
        foreach (ChoiceNode node in new[] { show, noQuit })
        {
            node.pictures.Add(Choice("Ghost", ghost));
            // Both choice nodes fall through to Skip when closed without a picture, unless a quit
            // output is set.
            node.output = Out(skip);
        }
        (show.defaultPicture, show.quit) = (Out(other), Out(quit));
        DialogueTree tree = Tree("Phone", show, noQuit, ghost, other, quit, skip);
        // Play starts the tree at a node, performs an action mid-dialogue, waits for the end, and
        // returns the node recorded in "Went".
        string Play(string start, Action act)
        {
            dm.StartDialogue(tree, start);
            EngineHost.RunFrames(2);
            Assert.True(DialogueManager.InDialogue);
            act();
            Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
            return Saved("Went");
        }

        Assert.Equal("Ghost", Play("Show", () => pictures.ClickPicture("Ghost")));
        // "Cat" matches no offered picture, so the choice falls back to the default picture,
        // Other.
        Assert.Equal("Other", Play("Show", () => pictures.ClickPicture("Cat")));
        // hasQuit is true only for the node with a quit output; closing there goes to Quit and
        // hides the phone.
        Assert.Equal("Quit", Play("Show", () => { Assert.True(dm.hasQuit); pictures.CloseButton(); }));
        Assert.Equal(PoltrManager.PoltrMode.hidden, poltr.Mode);
        // Without a quit output, closing the phone follows the node's plain output to Skip.
        Assert.Equal("Skip", Play("ShowNoQuit", () => { Assert.False(dm.hasQuit); pictures.CloseButton(); }));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RelayGoesIntoAnotherTree()
    {
        Boot();
        DialogueNode middle = Node("Middle", Set("Where", "other"));
        middle.saveNodeVisit = true;
        RelayNode relay = New<RelayNode>("ToOther");
        (relay.differentTree, relay.dialogueTree, relay.targetNode) = (true, Tree("Other", middle), "Middle");
        DialogueNode start = Node("Start");
        start.output = Out(relay);

        dm.StartDialogue(Tree("Main", start, relay), "Start");
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
        Assert.Equal("other", Saved("Where"));
        // The visit key uses the other tree's name, which shows that the relay really entered that
        // tree.
        Assert.True(GameManager.HasVariable("Nodes.Other.Middle"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TogglableStarterStartsOnItsTypesManagerWhenConditionHolds()
    {
        Boot();
        // The CenterBox type is expected to route the start to game.centerDialogueBoxManager.
        var starter = new ConditionnalDialogueStarter_Togglable(DialogueType.CenterBox)
        {
            useCondition = true, condtion = Exists("Seen"), dialogueTree = Tree("Note", Node("Start", Wait(.2f))), startNode = "Start",
        };
        // "Seen" is still unset, so the condition fails and no dialogue starts.
        starter.StartDialogue();
        Assert.False(DialogueManager.InDialogue);
        GameManager.SetVariable("Seen", true);
        starter.StartDialogue();
        Assert.Same(game.centerDialogueBoxManager, DialogueManager.activeDialogue);
        Assert.Equal(GameManager.GameMode.dialogue, game.Mode);
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 30));
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
    }

    [Fact]
    public void SceneGateStartsFirstStarterWhoseConditionHoldsInsteadOfMoving()
    {
        SceneGate gate = null;
        Boot(root =>
        {
            gate = new GameObject("Gate").AddComponent<SceneGate>();
            gate.boxCollider = gate.GetComponent<BoxCollider>();
            gate.boxCollider.size = new Vector3(4, 4, 4);
            // The gate is placed away from the player at first and moved onto the player only
            // after a frame, so entering it is a separate event from booting.
            gate.transform.position = new Vector3(50, 0, 0);
            (gate.targetScene, gate.targetGate, gate.useConditionnalOverrideDialogue) = ("Town", "Gate", true);
            ConditionnalDialogueStarter Starter(string tree, bool holds) => new ConditionnalDialogueStarter
            {
                condtion = Exists("Never", !holds), dialogueTree = Tree(tree, Node("Start", Set("Gate", tree), Wait(1))), startNode = "Start",
            };
            // The starters are checked in list order, so Closed is skipped and Open is expected to
            // be the one that starts.
            gate.conditionnalDialogueStarters = new List<ConditionnalDialogueStarter> { Starter("Closed", false), Starter("Open", true) };
        });
        EngineHost.RunFrame();
        gate.transform.position = game.characterControl.transform.position;
        EngineHost.RunFrame();

        Assert.Same(dm, DialogueManager.activeDialogue);
        Assert.Equal("Open", Saved("Gate"));
        // Because a dialogue started, the gate must not begin loading, and the scene stays "Test".
        Assert.False(game.IsLoading);
        EngineHost.RunFrames(5);
        Assert.Equal("Test", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LoadEndsARunningDialogue()
    {
        Boot();
        dm.StartDialogue(Tree("Talk", Node("Start", Line("Wait for me."))), "Start");
        Assert.True(EngineHost.RunUntil(() => text.text == "Wait for me.", 10));
        // The argument joins scene and gate with a comma. The move is expected to end the dialogue
        // and hide its box at once, before loading finishes.
        game.MoveToScene("Town,Gate");
        Assert.False(DialogueManager.InDialogue);
        Assert.False(dm.dialogueBox.activeSelf);
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading && SceneManager.GetActiveScene().name == "Town", 600));
        Assert.False(DialogueManager.InDialogue);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
    }

    [Fact]
    public void MissingStartNodeLogsAndTutorialDialogueEndsInTutorial()
    {
        Boot();
        DialogueTree tree = Tree("Talk", Node("Start", Wait(.1f)));
        // A start node the tree lacks leaves the mode untouched and logs an error that names it.
        dm.StartDialogue(tree, "Nowhere");
        Assert.False(DialogueManager.InDialogue);
        Assert.Equal(GameManager.GameMode.exploration, game.Mode);
        Assert.Contains(EngineHost.Errors, e => e.Contains("Nowhere"));

        // Starting from tutorial mode switches to tutorialDialogue, and ending returns to tutorial
        // rather than exploration.
        game.Mode = GameManager.GameMode.tutorial;
        dm.StartDialogue(tree, "Start");
        Assert.Equal(GameManager.GameMode.tutorialDialogue, game.Mode);
        // Starting on another manager while one runs makes it the active dialogue and hides the
        // main box.
        game.simpleDialogueManager.StartDialogue(tree, "Start");
        Assert.Same(game.simpleDialogueManager, DialogueManager.activeDialogue);
        Assert.False(dm.dialogueBox.activeSelf);
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 30));
        Assert.Equal(GameManager.GameMode.tutorial, game.Mode);
    }

    [Fact]
    public void OnlyOneBlipAtOnceStillLetsLaterBlipsPlay()
    {
        Boot();
        // The low speed spreads the letters over several frames, so blips can be seen one after
        // another.
        dm.dialogueBoxDisplay.textSpeed = 20;
        dm.StartDialogue(Tree("Hum", Node("Start", Line("aaaaaaaa"))), "Start");
        var blips = new HashSet<AudioSource>();
        int most = 0;
        Assert.True(Within(3000, () =>
        {
            // Each frame, every playing AudioSource is added to the set, and the largest number
            // playing at the same time is kept.
            var playing = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToList();
            blips.UnionWith(playing);
            most = Math.Max(most, playing.Count);
            return text.text == "aaaaaaaa" && text.maxVisibleCharacters > 8;
        }));
        // More than one distinct source must play over the line, but never more than one at once.
        Assert.True(blips.Count > 1, blips.Count + " blips");
        Assert.Equal(1, most);
    }
}
