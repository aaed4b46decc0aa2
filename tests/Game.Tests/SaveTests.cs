/*
 * Exercises the save system through GameManager's static variable calls, a SaveManager's own save,
 * SaveState loading and copying, savable fields on a component, dialogue node copies and loose
 * name lookups. Most tests call TestScene.Boot, which resets the engine and runs frames until the
 * game reaches exploration mode; the rest call EngineHost.Reset directly, so no test sees values
 * left by another. Reads go through Has* calls that return false with a default out value on a
 * missing name or wrong type, and writes through SetVariable, AddSaveVariable and
 * RemoveSaveVariable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UnityEngine;
using Xunit;

// A component with savables at the top, in a nested class, a struct and a list, as PoltrManager and FilterManager hold them.
public class SaveProbe : SavableMonobehaviour
{
    /// <summary>
    /// Each savable takes a default and a key, and the tests use these keys as GameManager variable
    /// names.
    /// </summary>
    public SavableBool flag = new SavableBool(true, "Probe.flag");
    public SavableString text = new SavableString("none", "Probe.text");
    /// <summary>
    /// Entries of this list live as separate variables named after the key plus a dot and the
    /// entry, such as "Probe.seen.Ghost".
    /// </summary>
    public SavableStringList seen = new SavableStringList("Probe.seen");
    /// <summary>
    /// The nested class, struct and list element sit below the top level, so InitializeSavables
    /// reaches them only when its depth limit allows, as BindingKeepsSavedValuesAndStopsAtMaxDepth
    /// checks.
    /// </summary>
    public Inner inner = new Inner { on = new SavableBool(true, "Probe.inner") };
    public Slot slot = new Slot { label = new SavableString("slot", "Probe.slot") };
    public List<Inner> items = new List<Inner> { new Inner { on = new SavableBool(false, "Probe.item") } };

    [Serializable] public class Inner { public SavableBool on; }
    [Serializable] public struct Slot { public SavableString label; }
}

/// <summary>
/// All tests share the static GameManager.Instance, so they depend on TestScene's assembly
/// attribute that turns off parallel runs.
/// </summary>
public class SaveTests
{
    [Fact]
    public void VariablesSetReadBackAndRemove()
    {
        TestScene.Boot();
        GameManager.SetVariable("Gold", 3);
        GameManager.SetVariable("Name", "Ada");
        GameManager.SetVariable("Spookypedia.Tutorial.Over", true);
        GameManager.SetVariable("Pos", new Vector3(1, 2, 3));
        // The three-argument form takes a type name and text, and "1,2" is read back as (1, 2, 0,
        // 0) with the missing parts at zero.
        GameManager.SetVariable("Aim", "vector", "1,2");

        Assert.True(GameManager.HasVariable("Gold"));
        Assert.True(GameManager.HasNumber("Gold", out float gold) && gold == 3);
        Assert.True(GameManager.HasString("Name", out string name) && name == "Ada");
        Assert.True(GameManager.HasBool("Spookypedia.Tutorial.Over", out bool over) && over);
        // A Vector3 is stored and read back as a Vector4 whose w is 0.
        Assert.True(GameManager.HasVector("Pos", out Vector4 pos) && pos == new Vector4(1, 2, 3, 0));
        Assert.True(GameManager.HasVector("Aim", out Vector4 aim) && aim == new Vector4(1, 2, 0, 0));
        // HasDomain matches names that start with the prefix plus a dot, and it gives back what
        // follows, here "Tutorial.Over".
        Assert.True(GameManager.HasDomain("Spookypedia", out List<string> names));
        Assert.Equal(new[] { "Tutorial.Over" }, names);

        (float goldLoaded, Vector3 posLoaded, int flagLoaded) = (0, Vector3.zero, 7);
        // The locals change in place, so these extensions take their receiver by reference; the
        // int keeps 7 because the stored value is a bool.
        goldLoaded.LoadFromSaveValue("Gold");
        posLoaded.LoadFromSaveValue("Pos");
        flagLoaded.LoadFromSaveValue("Spookypedia.Tutorial.Over");
        Assert.Equal((3f, new Vector3(1, 2, 3), 7, "Ada"), (goldLoaded, posLoaded, flagLoaded, "".LoadFromSaveValue("Name")));

        GameManager.RemoveSaveVariable("Name");
        Assert.False(GameManager.HasVariable("Name"));
        Assert.True(GameManager.HasVariable("Gold"));
    }

    [Fact]
    public void SaveManagerForwardsToItsOwnSave()
    {
        // The callback runs while the main scene is being built, right after BuildGameManager, so
        // the SaveManager is in place at boot.
        GameManager game = TestScene.Boot(g => g.saveManager = g.gameObject.AddComponent<SaveManager>());
        SaveManager manager = game.saveManager;
        manager.SetVariable("Door", true);
        manager.SetVariable("Keys", 2);
        // A name added with no value gets a Null-typed value.
        manager.AddSaveVariable("Empty");
        // Adding an existing name with a value replaces it, so Keys goes from 2 to 5.
        manager.AddSaveVariable("Keys", new SaveValue(5));
        manager.RemoveSaveVariable("Door");

        Assert.True(manager.save.HasNumber("Keys", out float keys) && keys == 5);
        Assert.True(manager.save.HasVariable("Empty", out SaveValue empty) && empty.type == VariableType.Null);
        Assert.False(manager.save.HasVariable("Door"));
        // Variables is the save's own dictionary, not a copy.
        Assert.Same(manager.save.variables, manager.Variables);
        // The manager writes only to its own save, and the game save stays without Keys.
        Assert.False(GameManager.HasVariable("Keys"));
    }

    [Fact]
    public void LoadSaveStateLoadsACopyIntoTheGame()
    {
        GameManager game = TestScene.Boot();
        SaveState state = ScriptableObject.CreateInstance<SaveState>();
        state.save = new Save { scene = "Town", gate = "Gate" };
        state.save.SetVariable("Chapter", 2);

        // Loading spans frames, so the test runs up to 600 frames until IsLoading clears before it
        // checks the scene, variables and gate.
        state.LoadSaveState();
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading, 600));
        Assert.Equal("Town", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(GameManager.HasNumber("Chapter", out float chapter) && chapter == 2);
        Assert.Equal("Gate", game.save.gate);

        // Writes after the load must not reach state.save, which proves the game loaded a copy.
        GameManager.SetVariable("Chapter", 3);
        GameManager.SetVariable("Extra", true);
        Assert.NotSame(state.save, game.save);
        Assert.True(state.save.HasNumber("Chapter", out chapter) && chapter == 2);
        Assert.False(state.save.HasVariable("Extra"));
    }

    [Fact]
    public void SavablesOnComponentReadAndWriteGameSave()
    {
        SaveProbe probe = null;
        // The probe is added during the scene build, so its savables are bound when the boot
        // finishes.
        TestScene.Boot(g => probe = g.gameObject.AddComponent<SaveProbe>());

        // The nested class, the struct and the list element each register their default under
        // their key.
        Assert.True(GameManager.HasBool("Probe.inner", out bool inner) && inner);
        Assert.True(GameManager.HasString("Probe.slot", out string slot) && slot == "slot");
        Assert.True(GameManager.HasBool("Probe.item", out bool item) && !item);

        // Writing a key through GameManager changes what the savable reads, and the bare
        // probe.flag reads as a bool.
        GameManager.SetVariable("Probe.flag", false);
        GameManager.SetVariable("Probe.text", "seen");
        // Setting "Probe.seen.Ghost" adds "Ghost" to the list's Values.
        GameManager.SetVariable("Probe.seen.Ghost", true);
        GameManager.SetVariable("Probe.item", true);
        Assert.False(probe.flag);
        Assert.Equal("seen", (string)probe.text);
        Assert.Equal(new[] { "Ghost" }, probe.seen.Values);
        Assert.True(probe.items[0].on.Value);

        // Writes through a savable go back into the game save under its key.
        probe.flag.Value = true;
        probe.slot.label.Value = "changed";
        probe.inner.on.Value = false;
        // Add stores "Probe.seen.Witch" as true, and Values keeps the order Ghost, Witch.
        probe.seen.Add("Witch");
        Assert.True(GameManager.HasBool("Probe.flag", out bool flag) && flag);
        Assert.True(GameManager.HasString("Probe.slot", out slot) && slot == "changed");
        Assert.True(GameManager.HasBool("Probe.inner", out inner) && !inner);
        Assert.True(GameManager.HasBool("Probe.seen.Witch", out bool witch) && witch);
        Assert.Equal(new[] { "Ghost", "Witch" }, probe.seen.Values);
    }

    [Fact]
    public void BindingKeepsSavedValuesAndStopsAtMaxDepth()
    {
        GameManager game = TestScene.Boot();
        // The value is set before the probe binds, so the saved false wins over the default true.
        GameManager.SetVariable("Probe.flag", false);
        SaveProbe probe = game.gameObject.AddComponent<SaveProbe>();
        Assert.False(probe.flag);
        Assert.Equal("none", (string)probe.text);

        // Removing variables leaves the values the savables already hold.
        GameManager.RemoveSaveVariable("Probe.text");
        GameManager.RemoveSaveVariable("Probe.inner");
        GameManager.RemoveSaveVariable("Probe.item");
        Assert.Equal("none", (string)probe.text);
        Assert.True(probe.inner.on.Value);

        // With the second argument at 0, only top-level fields are added back: Probe.text returns,
        // Probe.inner does not; at 5 the nested class and list element return too.
        probe.InitializeSavables(0, 0);
        Assert.True(GameManager.HasVariable("Probe.text"));
        Assert.False(GameManager.HasVariable("Probe.inner"));
        probe.InitializeSavables(0, 5);
        Assert.True(GameManager.HasVariable("Probe.inner"));
        Assert.True(GameManager.HasVariable("Probe.item"));
    }

    [Fact]
    public void ClonedTablesKeepTheirPairsAndBareFieldsRead()
    {
        TestScene.Boot();
        var log = new List<string>();
        EventManager events = new GameObject("Events").AddComponent<EventManager>();
        foreach (string name in new[] { "Open", "Close" })
        {
            var command = new EventManager.Command { commandEvent = new UnityEngine.Events.UnityEvent() };
            // Persistent listeners are kept when the object is instantiated, so the clone's
            // commands still write to log.
            command.commandEvent.AddPersistentListener(() => log.Add(name));
            events.commands.Add(name, command);
        }
        SaveState state = ScriptableObject.CreateInstance<SaveState>();
        // state.save is used without assignment, so a new SaveState already holds a Save.
        foreach (string name in new[] { "A", "B", "C" }) state.save.SetVariable(name, name);

        EventManager eventsClone = UnityEngine.Object.Instantiate(events.gameObject).GetComponent<EventManager>();
        // Instantiating the SaveState clones its save, and the test expects all three pairs in the
        // clone.
        Save saveClone = UnityEngine.Object.Instantiate(state).save;
        eventsClone.Invoke("Open");
        eventsClone.Invoke("Close");
        Assert.Equal(new[] { "Open", "Close" }, log);
        Assert.True(saveClone.HasString("C", out string c) && c == "C" && saveClone.variables.Count == 3);

        // Components added with no setup must still read: tutorialTag casts to an empty string,
        // and hasFilter returns false.
        GameObject bare = new GameObject("Bare");
        Assert.Equal("", (string)bare.AddComponent<Spookypedia.MainPageManager>().tutorialTag);
        Assert.False(bare.AddComponent<FilterManager>().hasFilter(FilterManager.FilterType.past));
    }

    /// <summary>
    /// Builds a choice whose output points at the given node.
    /// </summary>
    static DialogueChoice Choice(string line, BaseNode target)
    {
        DialogueChoice choice = ScriptableObject.CreateInstance<DialogueChoice>();
        choice.choiceLine = line;
        choice.output = new BaseNode.Output(target);
        return choice;
    }

    [Fact]
    public void NodeCopiesHaveNewLists()
    {
        DialogueNode node = ScriptableObject.CreateInstance<DialogueNode>();
        node.name = "Start";
        node.output = new BaseNode.Output(null);
        DialogueLine line = ScriptableObject.CreateInstance<DialogueLine>();
        line.line = "Boo";
        node.elements.Add(line);
        DialogueCommand command = ScriptableObject.CreateInstance<DialogueCommand>();
        (command.type, command.fadeToBlack) = (DialogueCommand.Type.EndDialogueAction, true);
        node.elements.Add(command);
        // Copy gives a new elements list holding new elements with the same field values.
        DialogueNode nodeCopy = (DialogueNode)node.Copy;
        Assert.NotSame(node.elements, nodeCopy.elements);
        Assert.NotSame(line, nodeCopy.elements[0]);
        Assert.Equal("Boo", ((DialogueLine)nodeCopy.elements[0]).line);
        var commandCopy = (DialogueCommand)nodeCopy.elements[1];
        Assert.Equal((DialogueCommand.Type.EndDialogueAction, true), (commandCopy.type, commandCopy.fadeToBlack));

        ChoiceNode choices = ScriptableObject.CreateInstance<ChoiceNode>();
        // All four outputs share one Output object, yet the copy gets its own quit object.
        choices.output = choices.defaultPicture = choices.defaultSpookypediaArticle = choices.quit = new BaseNode.Output(null);
        choices.definitive.Add(Choice("Leave", node));
        choices.pictures.Add(Choice("Show", node));
        ChoiceNode choicesCopy = (ChoiceNode)choices.Copy;
        Assert.NotSame(choices.definitive, choicesCopy.definitive);
        Assert.NotSame(choices.definitive[0], choicesCopy.definitive[0]);
        Assert.Equal("Show", choicesCopy.pictures[0].choiceLine);
        // Copied outputs still point at the same target node, not at a copy of it.
        Assert.Same(node, choicesCopy.definitive[0].output.item);
        Assert.NotSame(choices.quit, choicesCopy.quit);

        DialogueBranch branch = ScriptableObject.CreateInstance<DialogueBranch>();
        branch.defaultPicture = branch.quit = new BaseNode.Output(node);
        branch.Investigation.Add(Choice("Why?", node));
        DialogueBranch branchCopy = (DialogueBranch)branch.Copy;
        Assert.NotSame(branch.Investigation, branchCopy.Investigation);
        Assert.NotSame(branch.Investigation[0], branchCopy.Investigation[0]);
        Assert.Equal("Why?", branchCopy.Investigation[0].choiceLine);
        // A list the original left empty is empty in the copy too.
        Assert.Empty(branchCopy.Definitive);
        Assert.Same(node, branchCopy.quit.item);

        // Clearing the copy's list leaves the original's single choice.
        branchCopy.Investigation.Clear();
        Assert.Single(branch.Investigation);
    }

    [Fact]
    public void LookUpsByNameFindGroupsAndCards()
    {
        EngineHost.Reset();
        // 250 samples at 1000 Hz on one channel make a quarter-second clip.
        AudioClip clip = AudioClip.Create("Creak", 250, 1, 1000, false);
        SoundList sounds = new SoundList { soundGroups = new[] {
            new SoundGroup { name = "Steps", sounds = new List<Sound>() },
            new SoundGroup { name = "Door Creak", sounds = new List<Sound> { new Sound(clip) } } } };
        // The match ignores case and spaces, so "doorcreak" finds "Door Creak".
        Assert.True(sounds.soundGroups.ContainsName("doorcreak", out SoundGroup group));
        Assert.Same(sounds.soundGroups[1], group);
        // Play returns a result and sets the clip on an AudioSource; an unknown name gives null.
        Assert.NotNull(sounds.Play("door creak"));
        Assert.Same(clip, UnityEngine.Object.FindObjectOfType<AudioSource>().clip);
        Assert.Null(sounds.Play("Bell"));

        TarotCardList cards = ScriptableObject.CreateInstance<TarotCardList>();
        foreach (string n in new[] { "The Moon", "The Tower" })
        {
            TarotCard card = ScriptableObject.CreateInstance<TarotCard>();
            card.Name = n;
            cards.itemList.Add(card);
        }
        // Card lookups use the same loose match, so "the tower" and "TheMoon" both hit.
        Assert.True(cards.hasItem("the tower", out TarotCard tower));
        Assert.Same(cards.itemList[1], tower);
        Assert.Same(cards.itemList[0], cards.GetItem("TheMoon"));
        // A miss sets the out card to null.
        Assert.False(cards.hasItem("The Sun", out TarotCard sun));
        Assert.Null(sun);
        Assert.Null(cards.GetItem("The Sun"));
    }

    [Fact]
    public void WrongTypeAndMissingNamesReadAsFalse()
    {
        GameManager game = TestScene.Boot();
        GameManager.SetVariable("Flag", true);
        GameManager.SetVariable("Count", 4);
        // A name holding another type reads false with 0, an empty string or a zero vector.
        Assert.False(GameManager.HasNumber("Flag", out float number));
        Assert.Equal(0, number);
        Assert.False(GameManager.HasString("Count", out string text));
        Assert.Equal("", text);
        Assert.False(GameManager.HasBool("Count", out _));
        Assert.False(GameManager.HasVector("Flag", out Vector4 vector));
        Assert.Equal(Vector4.zero, vector);
        // A missing name gives null, and removing it does not throw.
        Assert.False(GameManager.HasVariable("Missing", out SaveValue missing));
        Assert.Null(missing);
        Assert.Null(game.GetSaveValue("Missing"));
        GameManager.RemoveSaveVariable("Missing");

        GameManager.SetVariable("Flag");
        GameManager.AddSaveVariable("Count");
        Assert.True(GameManager.HasBool("Flag", out bool flag) && flag);
        Assert.True(GameManager.HasNumber("Count", out number) && number == 4);

        // Neither "Spooky.x" nor a bare "Spookypedia" variable counts toward the "Spookypedia"
        // domain, and names comes back empty rather than null.
        GameManager.SetVariable("Spooky.x", true);
        GameManager.SetVariable("Spookypedia", true);
        Assert.False(GameManager.HasDomain("Spookypedia", out List<string> names));
        Assert.Empty(names);
        Assert.True(GameManager.HasDomain("Spooky"));

        // The type name is matched regardless of case; "abc" becomes 0 and the fifth part is
        // dropped, giving (1, 0, 3, 4).
        GameManager.SetVariable("Odd", "Vector", "1,abc,3,4,5");
        Assert.True(GameManager.HasVector("Odd", out vector) && vector == new Vector4(1, 0, 3, 4));
        // An unknown type name stores a Null-typed value.
        GameManager.SetVariable("Unknown", "colour", "red");
        Assert.True(GameManager.HasVariable("Unknown", out SaveValue unknown) && unknown.type == VariableType.Null);

        // "_scene.gate" reads the save's gate field, while other "_scene." names do not map to
        // variables.
        game.save.gate = "Gate";
        Assert.True(GameManager.HasString("_scene.gate", out string gate) && gate == "Gate");
        Assert.False(GameManager.HasVariable("_scene.Flag"));
    }

    [Fact]
    public void WithoutGameManagerSavablesGiveDefaultsAndWritesDoNothing()
    {
        // Without Boot there is no GameManager, so writes are ignored, reads fail and savables
        // keep their defaults.
        EngineHost.Reset();
        Assert.True(GameManager.Instance == null);
        GameManager.SetVariable("Flag", true);
        Assert.False(GameManager.HasBool("Flag", out _));
        SavableBool flag = new SavableBool(true, "Flag");
        flag.Initialize();
        flag.Value = false;
        Assert.True(flag);
        Assert.Equal("dflt", new SavableString("dflt", "Text").Value);
        Assert.Empty(new SavableStringList("List").Values);
    }
}
