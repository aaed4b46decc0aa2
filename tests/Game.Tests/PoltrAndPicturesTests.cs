/*
 * Tests the phone menu (PoltrManager) and the picture album (PicturesManager and its folders)
 * together with the dialogue manager. Boot builds both on one phone object: two characters, one
 * picture in the clueBox folder, two folders of two slots each, two lockable menu buttons and
 * Poltr's own dialogue tree with a picture choice, plus a wired phone input action. Tests press
 * the phone key, call mode setters and click slots. They then read the animator's State integer
 * and flags, the game mode, saved node visits and what each slot shows. The last two tests boot
 * from or load a SaveState, so saved characters and pictures fill the folders.
 */
using System.Collections.Generic;
using SaveSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Mode = GameManager.GameMode;
using Page = PoltrManager.PoltrMode;

public class PoltrAndPicturesTests
{
    GameManager game;
    PoltrManager poltr;
    PicturesManager pics;
    PictureFolderManager[] folders;
    Animator phone;
    InputAction phoneKey;
    ButtonPlus picturesButton, cardsButton;
    Picture ghost;
    Character ada;
    ChoiceNode ask;
    PictureObtentionAnimationEvent obtention;

    /// <summary>
    /// Builds a sprite covering the whole w by h texture. Its width-to-height ratio is what the
    /// aspect fitter later reports: 20 by 10 gives 2.
    /// </summary>
    static Sprite NewSprite(int w, int h) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), Vector2.one / 2);

    /// <summary>
    /// Names the asset because names are the keys used later for pictures, folders, choices and
    /// node visits.
    /// </summary>
    static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Builds a node that saves its visit and leads to next; a positive wait adds a wait element,
    /// so the dialogue stays open that long.
    /// </summary>
    static DialogueNode Node(string name, BaseNode next = null, float wait = 0)
    {
        var node = Asset<DialogueNode>(name);
        (node.saveNodeVisit, node.output) = (true, new BaseNode.Output(next));
        if (wait > 0)
        {
            var w = ScriptableObject.CreateInstance<DialogueWait>();
            w.duration = wait;
            node.elements.Add(w);
        }
        return node;
    }

    static DialogueTree Tree(string name, params BaseNode[] nodes)
    {
        var tree = Asset<DialogueTree>(name);
        tree.nodes = new List<BaseNode>(nodes);
        return tree;
    }

    /// <summary>
    /// Builds a folder with a label, a header toggle and two slots, each a button holding an image
    /// with an aspect fitter.
    /// </summary>
    static PictureFolderManager Folder(GameObject parent, string name)
    {
        var folder = TestScene.Add<PictureFolderManager>(parent, name);
        folder.label = TestScene.Add<TextMeshProUGUI>(folder.gameObject, "Label");
        folder.HeaderToggle = TestScene.Add<TogglePlus>(folder.gameObject, "Header");
        folder.pictureContainers = new PictureListDisplayer.PictureContainer[2];
        for (int i = 0; i < 2; i++)
        {
            var button = TestScene.Add<ButtonPlus>(folder.gameObject, "Slot" + i);
            button.targetImage = TestScene.Add<Image>(button.gameObject, "Image");
            TestScene.Add<AspectRatioFitter>(button.targetImage.gameObject, "Fitter");
            folder.pictureContainers[i].container = button;
        }
        return folder;
    }

    /// <summary>
    /// Builds a menu button whose unlocked state is a SavableBool keyed "Poltr." plus the name,
    /// starting locked. Its animator is where the Enabling trigger shows up when it unlocks.
    /// </summary>
    ButtonPlus MenuButton(GameObject parent, string name)
    {
        var button = TestScene.Add<ButtonPlus>(parent, name);
        button.gameObject.AddComponent<Animator>();
        poltr.menuButtons.Add(new PoltrManager.MenuButton { button = button, interactable = new SavableBool(false, "Poltr." + name) });
        return button;
    }

    // Poltr's tree: "Call" leads to "Ask", a picture choice (OldGhost → "Shown") with a quit ("Left").
    void Boot(SaveState preload = null)
    {
        // preload is handed through as the save state to boot from; one frame runs before the
        // test's first step.
        game = TestScene.Boot(g =>
        {
            GameObject root = g.gameObject;
            g.dialogueManager = TestScene.Add<DialogueManager>(root, "Dialogue");
            g.charactersManager = root.AddComponent<CharactersManager>();
            g.charactersManager.characterList = Asset<CharacterList>("Characters");
            ada = Asset<Character>("Ada");
            (ada.picture, ada.dialogueTree, ada.startNode) = (NewSprite(10, 20), Tree("AdaTalk", Node("Start", null, .5f)), "Start");
            // Bob never gets a saved variable, so only Ada can count as met.
            g.charactersManager.characterList.itemList.AddRange(new[] { ada, Asset<Character>("Bob") });

            ghost = Asset<Picture>("OldGhost");
            (ghost.folder, ghost.sprite, ghost.dialogueTree, ghost.startNode) = ("clueBox", NewSprite(20, 10), Tree("GhostTalk", Node("Start", null, .5f)), "Start");
            GameObject phoneObject = TestScene.Child(root, "Phone");
            g.picturesManager = pics = TestScene.Add<PicturesManager>(phoneObject, "Pictures");
            (pics.availablePictures, pics.pictureList) = (new SavableStringList("Pictures"), Asset<PictureList>("PictureList"));
            pics.pictureList.itemList.Add(ghost);
            pics.folders = folders = new[] { Folder(pics.gameObject, "Folder0"), Folder(pics.gameObject, "Folder1") };
            pics.bigPicture = TestScene.Add<Image>(pics.gameObject, "Big");
            pics.bigPictureAspectRatioFitter = TestScene.Add<AspectRatioFitter>(pics.bigPicture.gameObject, "Fitter");
            pics.bigPictureLabel = TestScene.Add<TextMeshProUGUI>(pics.gameObject, "BigLabel");
            pics.addPictureAnimator = TestScene.Add<Animator>(pics.gameObject, "AddPicture");
            pics.addPictureImage = pics.addPictureAnimator.gameObject.AddComponent<Image>();
            obtention = pics.addPictureAnimator.gameObject.AddComponent<PictureObtentionAnimationEvent>();
            pics.selectOnEnable = new Selectable[0];

            g.poltrManager = poltr = phoneObject.AddComponent<PoltrManager>();
            poltr.animator = phone = phoneObject.AddComponent<Animator>();
            poltr.menuButtons = new List<PoltrManager.MenuButton>();
            picturesButton = MenuButton(phoneObject, "Pictures");
            cardsButton = MenuButton(phoneObject, "Cards");
            ask = Asset<ChoiceNode>("Ask");
            DialogueNode shown = Node("Shown"), left = Node("Left");
            // The choice has the picture's name, OldGhost, which is how clicking that picture's
            // slot during the choice picks the Shown branch.
            var choice = Asset<DialogueChoice>("OldGhost");
            choice.output = new BaseNode.Output(shown);
            ask.pictures.Add(choice);
            ask.quit = new BaseNode.Output(left);
            (poltr.dialogueTree, poltr.startNode) = (Tree("Poltr", Node("Call", ask), ask, shown, left), "Call");

            // As PlayerInput's events call the handler on each phase of the phone action.
            phoneKey = new InputAction("Phone");
            phoneKey.started += poltr.OpenClosePhoneMenu;
            phoneKey.performed += poltr.OpenClosePhoneMenu;
            phoneKey.canceled += poltr.OpenClosePhoneMenu;
        }, null, preload);
        EngineHost.RunFrame();
    }

    /// <summary>
    /// One full tap: the handler sees the press and the release on separate frames.
    /// </summary>
    void PhoneKey()
    {
        phoneKey.Press();
        EngineHost.RunFrame();
        phoneKey.Release();
        EngineHost.RunFrame();
    }

    /// <summary>
    /// True when the node's visit was saved as true under "Nodes." plus tree and node name, for
    /// example "Nodes.Poltr.Shown".
    /// </summary>
    static bool Visited(string node) => GameManager.HasBool("Nodes." + node, out bool v) && v;
    static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current));
    ButtonPlus Slot(int folder, int slot) => folders[folder].pictureContainers[slot].container;

    /// <summary>
    /// Pressing alone does nothing for 3 frames. The release opens the main page, sets State 1 and
    /// phone menu mode, and clears GameModeAllowPrompt. A second tap hides the phone, sets State 0,
    /// and restores exploration and the prompt flag.
    /// </summary>
    [Fact]
    public void PhoneKeyReleaseOpensAndClosesMainPage()
    {
        Boot();
        Assert.True(phone.GetBool("GameModeAllowPrompt"));
        phoneKey.Press();
        EngineHost.RunFrames(3);
        Assert.Equal((Page.hidden, Mode.exploration), (poltr.Mode, game.Mode));
        phoneKey.Release();
        EngineHost.RunFrame();
        Assert.Equal((Page.mainPage, Mode.phoneMenu, 1), (poltr.Mode, game.Mode, phone.GetInteger("State")));
        Assert.False(phone.GetBool("GameModeAllowPrompt"));
        PhoneKey();
        Assert.Equal((Page.hidden, Mode.exploration, 0), (poltr.Mode, game.Mode, phone.GetInteger("State")));
        Assert.True(phone.GetBool("GameModeAllowPrompt"));
    }

    /// <summary>
    /// Each page name maps to a State value: pictures 2, cards 3, spookypedia 4, mainPage 1. The
    /// unknown name, tried right after spookypedia, is expected to leave State 4 and the
    /// spookypedia page. On a sub page the key changes neither the page nor the phone menu mode.
    /// </summary>
    [Fact]
    public void SetModeSwitchesPagesAndKeyIgnoresSubPages()
    {
        Boot();
        PhoneKey();
        foreach ((string name, int state) in new[] { ("pictures", 2), ("cards", 3), ("spookypedia", 4), ("Unknown", 4), ("mainPage", 1) })
        {
            poltr.SetMode(name);
            Assert.Equal(state, phone.GetInteger("State"));
            if (state == 4) Assert.Equal(Page.spookypedia, poltr.Mode);
        }
        poltr.SetMode("pictures");
        PhoneKey();
        Assert.Equal((Page.pictures, Mode.phoneMenu), (poltr.Mode, game.Mode));
    }

    /// <summary>
    /// ActivateMenuButton matches the name regardless of case, saves the unlock and a ".previous"
    /// copy, and sets the Enabling trigger, without selecting any button. A button unlocked only
    /// through the saved variable animates the next time the phone opens. Later openings add no
    /// trigger to either button, and an unknown name logs no error.
    /// </summary>
    [Fact]
    public void MenuButtonsUnlockSavedAndAnimateOnce()
    {
        Boot();
        Assert.False(picturesButton.interactable || cardsButton.interactable);
        poltr.canvasGraphicRaycaster = poltr.gameObject.AddComponent<GraphicRaycaster>();
        poltr.MenuButtonsInterractable = true;
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        poltr.ActivateMenuButton("PICTURES");
        Assert.True(GameManager.HasBool("Poltr.Pictures", out bool saved) && saved);
        Assert.True(GameManager.HasBool("Poltr.Pictures.previous", out bool previous) && previous);
        Assert.True(picturesButton.animator.IsTriggerSet("Enabling"));

        GameManager.SetVariable("Poltr.Cards", true);
        Assert.False(cardsButton.animator.IsTriggerSet("Enabling"));
        PhoneKey();
        Assert.True(cardsButton.animator.IsTriggerSet("Enabling"));
        // Trigger counts on both buttons are taken here so the two extra taps below can be shown
        // to add none.
        int triggers = cardsButton.animator.triggerHistory.Count + picturesButton.animator.triggerHistory.Count;
        PhoneKey();
        PhoneKey();
        Assert.Equal(triggers, cardsButton.animator.triggerHistory.Count + picturesButton.animator.triggerHistory.Count);
        poltr.ActivateMenuButton("Nothing");
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Starting any dialogue while a page is open is expected to hide the phone, reset State to 0
    /// and switch to dialogue mode.
    /// </summary>
    [Fact]
    public void EnteringDialogueHidesPhone()
    {
        Boot();
        PhoneKey();
        poltr.SetMode("pictures");
        game.dialogueManager.StartDialogue(ghost.dialogueTree, "Start");
        Assert.Equal((Page.hidden, 0, Mode.dialogue), (poltr.Mode, phone.GetInteger("State"), game.Mode));
    }

    /// <summary>
    /// "0.5" is read as a delay: no Ring within 20 frames, but one within 20 more. Text that is not
    /// a number rings at once.
    /// </summary>
    [Fact]
    public void RingPromptRingsAtOnceOrAfterDelay()
    {
        Boot();
        poltr.RingPrompt("0.5");
        EngineHost.RunFrames(20);
        Assert.False(phone.IsTriggerSet("Ring"));
        Assert.True(EngineHost.RunUntil(() => phone.IsTriggerSet("Ring"), 20));
        phone.ResetTrigger("Ring");
        poltr.RingPrompt("soon");
        Assert.True(phone.IsTriggerSet("Ring"));
    }

    /// <summary>
    /// After one frame the dialogue has passed Call into the Ask choice, so the branch info's quit
    /// is Ask's quit target, Left.
    /// </summary>
    [Fact]
    public void StartPoltrDialogueStartsItsTree()
    {
        Boot();
        poltr.StartPoltrDialogue();
        EngineHost.RunFrame();
        Assert.Same(game.dialogueManager, DialogueManager.activeDialogue);
        Assert.Equal(Mode.dialogue, game.Mode);
        Assert.True(Visited("Poltr.Call"));
        Assert.Same(ask.quit.item, game.dialogueManager.dialogueBranchInfo.quit);
    }

    /// <summary>
    /// The first add returns true, saves "Pictures.OldGhost", names folder 0 "Clue Box :" from
    /// clueBox, puts the sprite in slot 0 and the animation image, and sets the addPicture trigger.
    /// The mode stays at loading until the animation event, then returns to exploration within 2
    /// frames.
    /// </summary>
    [Fact]
    public void AddPictureSavesFilesAndAnimatesUntilAnimationEvent()
    {
        Boot();
        Assert.True(pics.AddPicture("OldGhost", true));
        Assert.True(GameManager.HasBool("Pictures.OldGhost", out _));
        Assert.Equal("Clue Box :", folders[0].Label);
        Assert.True(folders[0].gameObject.activeSelf && Slot(0, 0).gameObject.activeSelf);
        Assert.Same(ghost.sprite, Slot(0, 0).targetImage.sprite);
        Assert.Same(ghost.sprite, pics.addPictureImage.sprite);
        Assert.True(pics.addPictureAnimator.IsTriggerSet("addPicture"));
        EngineHost.RunFrames(10);
        Assert.Equal(Mode.loading, game.Mode);
        obtention.OnDoneAddingPicture();
        EngineHost.RunFrames(2);
        Assert.Equal(Mode.exploration, game.Mode);

        // A repeated name and an unknown name both return false and do not animate. The unknown
        // name is still expected in the saved list, yet no slot or folder is shown for it.
        Assert.False(pics.AddPicture("OldGhost", true));
        Assert.False(pics.AddPicture("Unknown", true));
        Assert.Equal(new[] { "OldGhost", "Unknown" }, pics.availablePictures.Values);
        Assert.Single(pics.addPictureAnimator.triggerHistory);
        Assert.False(Slot(0, 1).gameObject.activeSelf || folders[1].gameObject.activeSelf);
        Assert.Equal(Mode.exploration, game.Mode);
    }

    /// <summary>
    /// Deleting "first" removes "First", so names are matched regardless of case. The second
    /// picture moves to slot 0 with its sprite and highlight event, and slot 1 hides. Deleting the
    /// clueBox folder likewise moves witness into folder 0 and hides folder 1.
    /// </summary>
    [Fact]
    public void DeletingAPictureOrFolderShiftsTheLaterOnesDown()
    {
        Boot();
        Sprite first = NewSprite(10, 10), second = NewSprite(20, 10);
        var highlight = new UnityEngine.Events.UnityEvent();
        folders[0].AddPictures(new[] { new PictureDisplayInfo("First", first, null, new UnityEngine.Events.UnityEvent()),
            new PictureDisplayInfo("Second", second, null, highlight) });
        folders[0].DeletePicture("first");
        Assert.Equal("Second", folders[0].PicturesInfo()[0].name);
        Assert.Same(second, Slot(0, 0).targetImage.sprite);
        Assert.Same(highlight, Slot(0, 0).onHighlight);
        Assert.False(Slot(0, 1).gameObject.activeSelf);

        pics.AddFolder("clueBox");
        pics.AddFolder("witness");
        pics.DeleteFolder("clueBox");
        Assert.Equal("Witness :", folders[0].Label);
        Assert.False(folders[1].gameObject.activeSelf);
    }

    /// <summary>
    /// Adding with false skips the animation. Hovering the slot shows the big picture: 20 by 10
    /// gives aspect ratio 2, and OldGhost is shown as "Old Ghost".
    /// </summary>
    [Fact]
    public void HighlightShowsBigPictureAndName()
    {
        Boot();
        pics.AddPicture("OldGhost", false);
        Assert.False(pics.addPictureAnimator.IsTriggerSet("addPicture"));
        Slot(0, 0).OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(pics.bigPicture.gameObject.activeSelf && pics.bigPictureLabel.gameObject.activeSelf);
        Assert.Same(ghost.sprite, pics.bigPicture.sprite);
        Assert.Equal(2, pics.bigPictureAspectRatioFitter.aspectRatio);
        Assert.Equal("Old Ghost", pics.bigPictureLabel.text);
    }

    /// <summary>
    /// Outside a choice, clicking a picture's slot hides the phone and starts that picture's own
    /// dialogue, and reopening afterwards lands on the main page, not pictures. During Poltr's
    /// choice the same click picks the OldGhost branch, so Shown is visited and Left is not.
    /// </summary>
    [Fact]
    public void ClickStartsPictureDialogueOrMakesPictureChoice()
    {
        Boot();
        pics.AddPicture("OldGhost", false);
        PhoneKey();
        poltr.SetMode("pictures");
        Click(Slot(0, 0));
        Assert.Equal((Page.hidden, Mode.dialogue), (poltr.Mode, game.Mode));
        Assert.True(Visited("GhostTalk.Start"));
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 60));
        Assert.Equal(Mode.exploration, game.Mode);
        PhoneKey();
        Assert.Equal((Page.mainPage, Mode.phoneMenu), (poltr.Mode, game.Mode));
        PhoneKey();

        poltr.StartPoltrDialogue();
        // Two frames let the dialogue reach the Ask choice before the click.
        EngineHost.RunFrames(2);
        Click(Slot(0, 0));
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
        Assert.True(Visited("Poltr.Shown"));
        Assert.False(Visited("Poltr.Left"));
        Assert.Equal(Mode.exploration, game.Mode);
    }

    /// <summary>
    /// Outside a dialogue, CloseButton returns to the main page. In Poltr's choice it takes Ask's
    /// quit to Left. With quit removed and Ask's output set to nodes[2], which is Shown (the nodes
    /// are Call, Ask, Shown, Left), closing is expected to follow that output instead.
    /// </summary>
    [Fact]
    public void CloseButtonGoesToMainPageOrQuitsPictureChoice()
    {
        Boot();
        PhoneKey();
        poltr.SetMode("pictures");
        pics.CloseButton();
        Assert.Equal((Page.mainPage, Mode.phoneMenu), (poltr.Mode, game.Mode));
        PhoneKey();

        poltr.StartPoltrDialogue();
        EngineHost.RunFrames(2);
        // Opens the phone on top of the running dialogue, so the pictures page can be shown while
        // the choice waits.
        poltr.OpenPhoneMenuWithoutChangingGameMode(true);
        poltr.SetMode("pictures");
        pics.CloseButton();
        Assert.Equal(Page.hidden, poltr.Mode);
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
        Assert.True(Visited("Poltr.Left"));
        Assert.False(Visited("Poltr.Shown"));

        ask.quit = null;
        ask.output = new BaseNode.Output(poltr.dialogueTree.nodes[2]);
        poltr.StartPoltrDialogue();
        EngineHost.RunFrames(2);
        pics.CloseButton();
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 10));
        Assert.True(Visited("Poltr.Shown"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Builds a save for the Town scene at gate "Gate", with each listed variable set to true.
    /// </summary>
    static SaveState State(params string[] trueBools)
    {
        var state = ScriptableObject.CreateInstance<SaveState>();
        state.save = new Save { scene = "Town", gate = "Gate" };
        foreach (string name in trueBools) state.save.SetVariable(name, true);
        return state;
    }

    /// <summary>
    /// Ada's variable exists but is false, yet she is still expected as met, so the key being
    /// present is what counts; Bob, with no variable, is left out. Characters fill folder 0 ahead
    /// of the Clue Box folder, one slot each, and clicking Ada's slot starts her dialogue.
    /// </summary>
    [Fact]
    public void MetCharactersAreListedFirst()
    {
        SaveState state = State("Pictures.OldGhost");
        state.save.SetVariable("Characters.Ada", false);
        Boot(state);
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading, 600));
        Assert.Equal(new[] { ada }, game.charactersManager.CharactersMet());
        Assert.Equal(new[] { "Characters :", "Clue Box :" }, new[] { folders[0].Label, folders[1].Label });
        Assert.Same(ada.picture, Slot(0, 0).targetImage.sprite);
        Assert.False(Slot(0, 1).gameObject.activeSelf);
        Assert.Same(ghost.sprite, Slot(1, 0).targetImage.sprite);
        Click(Slot(0, 0));
        Assert.True(Visited("AdaTalk.Start"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Loading replaces what the folders show. After the first load, the picture added before it is
    /// gone and only the characters folder with Ada is shown. The second load, holding only the
    /// picture, swaps folder 0 to Clue Box and hides folder 1. The first load goes through the
    /// SaveState asset and the second through a bare Save.
    /// </summary>
    [Fact]
    public void LoadingASaveShowsItsPictures()
    {
        Boot();
        pics.AddPicture("OldGhost", false);
        State("Characters.Ada").LoadSaveState();
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading, 600));
        Assert.Equal("Characters :", folders[0].Label);
        Assert.Same(ada.picture, Slot(0, 0).targetImage.sprite);
        Assert.False(folders[1].gameObject.activeSelf);

        game.Load(State("Pictures.OldGhost").save);
        Assert.True(EngineHost.RunUntil(() => !game.IsLoading, 600));
        Assert.Equal("Clue Box :", folders[0].Label);
        Assert.Same(ghost.sprite, Slot(0, 0).targetImage.sprite);
        Assert.False(folders[1].gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }
}
