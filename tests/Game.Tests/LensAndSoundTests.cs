/*
 * Tests the lens (filter) system, the screenshot helper and the two audio players on a simulated
 * engine host that advances time one frame at a time. Most lens tests call Boot, which builds a
 * game with a FilterManager, a FilterPosition on a scaled canvas, three lens children, a picture
 * list and one past FilterEvent. They then run frames and check which child is active, the filter
 * camera's culling mask and the game mode. The switch to filter mode lags a few frames behind the
 * lens being shown, so tests run fixed frame counts or poll with RunUntil before clicking. The
 * screenshot and sound tests reset the host instead and build their own objects.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SaveSystem;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Lens = FilterManager.FilterType;

public class LensAndSoundTests
{
    /// <summary>
    /// xUnit builds a fresh instance for each test, so these fields are set by Boot and never carry
    /// over between tests; the screenshot-file and audio tests leave them unset.
    /// </summary>
    GameManager game;
    FilterManager fm;
    FilterPosition lens;
    GameObject para, past, lie;
    FilterEvent ev;
    PicturesManager pics;
    PictureFolderManager folder;

    static readonly GameManager.GameMode Filter = GameManager.GameMode.filter, Exploration = GameManager.GameMode.exploration;

    /// <summary>
    /// Builds a performed-phase callback context that carries the given value, for the handlers
    /// that take a context; Ctx(1f) and Ctx(-1f) give the positive and negative values that
    /// SwitchFilter and the SetX overloads read.
    /// </summary>
    static InputAction.CallbackContext Ctx(object value) => new InputAction.CallbackContext(null, InputActionPhase.Performed, value);

    /// <summary>
    /// The availability flag is a SavableBool keyed "Lens." plus the name, so a test can later turn
    /// a lens on or off through GameManager.SetVariable with that key. The mask holds a single
    /// layer bit: layer 9 gives 1 &lt;&lt; 9 = 512.
    /// </summary>
    static FilterManager.FilterInfo Info(GameObject container, string name, bool available, int layer) => new FilterManager.FilterInfo
    {
        container = container, isAvailable = new SavableBool(available, "Lens." + name), layerMask = 1 << layer
    };

    /// <summary>
    /// Builds a one-node tree whose start node saves its visit and holds a half-second wait. A
    /// started dialogue therefore stays open a while and then ends by itself, and its visit shows
    /// up as "Nodes." plus the tree name plus ".Start".
    /// </summary>
    static DialogueTree Tree(string name)
    {
        var tree = ScriptableObject.CreateInstance<DialogueTree>();
        var node = ScriptableObject.CreateInstance<DialogueNode>();
        var wait = ScriptableObject.CreateInstance<DialogueWait>();
        (tree.name, node.name, node.saveNodeVisit, wait.duration) = (name, "Start", true, .5f);
        node.elements.Add(wait);
        tree.nodes.Add(node);
        return tree;
    }

    // Canvas spans (-8, -4.5) to (8, 4.5). Paranormal and lie available, past not; a past FilterEvent at (3, 2) gives "Ghost".
    void Boot()
    {
        // With the canvas scale of 1/120, a 1920 by 1080 screen spans the 16 by 9 units given
        // above, and the 360-pixel lens is 360 / 120 = 3 units across.
        game = TestScene.Boot(g =>
        {
            GameObject root = g.gameObject;
            g.filterManager = fm = root.AddComponent<FilterManager>();
            fm.cursorManager = root.AddComponent<CursorManager>();
            fm.OnFilterChange = new UnityEvent<Lens>();
            fm.filterCamera = TestScene.Add<Camera>(root, "FilterCamera");
            fm.filterMovementGameModes = GameManager.GameModeMask.filter;
            RectTransform canvas = (RectTransform)new GameObject("Canvas", typeof(RectTransform)).transform;
            (canvas.position, canvas.localScale) = (Vector3.zero, new Vector3(1 / 120f, 1 / 120f, 1));
            lens = TestScene.Add<FilterPosition>(canvas.gameObject, "Lens");
            lens.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(360, 360);
            (lens.canvas, lens.filterManager, fm.filtersContainer) = (canvas, fm, lens);
            // Each lens child gets its own layer (8, 9 and 10), which AssertShows later compares
            // with the filter camera's culling mask.
            fm.paranormalFilter = Info(para = TestScene.Child(lens.gameObject, "Paranormal"), "paranormal", true, 8);
            fm.pastFilter = Info(past = TestScene.Child(lens.gameObject, "Past"), "past", false, 9);
            fm.lieFilter = Info(lie = TestScene.Child(lens.gameObject, "Lie"), "lie", true, 10);

            // Character, picture and simple-dialogue managers are wired up because a click on the
            // FilterEvent adds its picture through PicturesManager and starts its dialogue on the
            // simple dialogue manager.
            g.charactersManager = root.AddComponent<CharactersManager>();
            g.charactersManager.characterList = ScriptableObject.CreateInstance<CharacterList>();
            g.picturesManager = pics = root.AddComponent<PicturesManager>();
            pics.availablePictures = new SavableStringList("Pictures");
            Picture ghost = ScriptableObject.CreateInstance<Picture>();
            (ghost.name, ghost.folder) = ("Ghost", "Clues");
            pics.pictureList = ScriptableObject.CreateInstance<PictureList>();
            pics.pictureList.itemList.Add(ghost);
            folder = TestScene.Add<PictureFolderManager>(root, "Folder");
            // The folder has no picture slots, so the click tests only check that the folder
            // object turns on.
            folder.pictureContainers = new PictureListDisplayer.PictureContainer[0];
            pics.folders = new[] { folder };
            pics.addPictureAnimator = TestScene.Add<Animator>(root, "AddPicture");
            pics.addPictureImage = pics.addPictureAnimator.gameObject.AddComponent<Image>();
            g.simpleDialogueManager = TestScene.Add<DialogueManager>(root, "SimpleDialogue");

            // Builds the ghost event under the past lens at (3, 2). It has a collider that the
            // lens switches on and off, and a second dialogue that is used once its picture is
            // already owned.
            ev = new GameObject("Ghost").AddComponent<FilterEvent>();
            ev.gameObject.AddComponent<BoxCollider2D>();
            ev.transform.position = new Vector3(3, 2, 0);
            (ev.filterType, ev.pictureName, ev.clickEvent, ev.afterPictureEvent) = (Lens.past, "Ghost", new UnityEvent(), new UnityEvent());
            (ev.dialogue.dialogueTree, ev.dialogue.startNode) = (Tree("First"), "Start");
            (ev.secondDialogue.dialogueTree, ev.secondDialogue.startNode) = (Tree("Second"), "Start");
            ev.differentDialogueWhenPictureAlreadyObtained = true;
        });
        // One frame runs before each test's first step; the collider test relies on it to find the
        // FilterEvent collider already off.
        EngineHost.RunFrame();
    }

    /// <summary>
    /// True only when both the filter camera and the lens object are active; the tests treat this
    /// as the lens being on.
    /// </summary>
    bool LensOn => fm.filterCamera.gameObject.activeSelf && lens.gameObject.activeSelf;

    /// <summary>
    /// Checks that only the given child is active, that the camera culls to that child's single
    /// layer bit (9 gives 512) and that the lens is on.
    /// </summary>
    void AssertShows(GameObject shown, int layer)
    {
        Assert.Equal(new[] { shown == para, shown == past, shown == lie }, new[] { para.activeSelf, past.activeSelf, lie.activeSelf });
        Assert.Equal(1 << layer, fm.filterCamera.cullingMask);
        Assert.True(LensOn);
    }

    /// <summary>
    /// Showing the lens is immediate but the mode change waits: after 3 frames the mode is still
    /// exploration, and by 13 it is filter with the cursor hidden. Turning the lens off is also
    /// immediate, and the mode and cursor come back within 13 frames.
    /// </summary>
    [Fact]
    public void UseFilterTurnsLensOnAndOffAndSetsModeAfterShortWait()
    {
        Boot();
        fm.UseFilter = true;
        Assert.True(LensOn);
        EngineHost.RunFrames(3);
        Assert.Equal(Exploration, game.Mode);
        EngineHost.RunFrames(10);
        Assert.Equal(Filter, game.Mode);
        Assert.False(Cursor.visible);
        fm.UseFilter = false;
        Assert.False(LensOn);
        EngineHost.RunFrames(13);
        Assert.Equal(Exploration, game.Mode);
        Assert.True(Cursor.visible);

        // Off again before the wait is over: the waiting on call gives way.
        fm.UseFilter = true;
        // Three frames is short of the delay measured above, so the off call below comes before
        // the mode ever reaches filter.
        EngineHost.RunFrames(3);
        fm.UseFilter = false;
        EngineHost.RunFrames(13);
        Assert.Equal(Exploration, game.Mode);
        Assert.True(Cursor.visible);
    }

    /// <summary>
    /// Checks that the Filter setter and each SetX form show one child and set the matching mask.
    /// SetNone hides the lens, and the mode returns to exploration once its delay has run.
    /// </summary>
    [Fact]
    public void FilterAndSetFormsShowOneLensAndSetCullingMask()
    {
        Boot();
        fm.Filter = Lens.past;
        AssertShows(past, 9);
        fm.SetLie();
        AssertShows(lie, 10);
        Assert.Equal(Lens.lie, fm.Filter);
        // A real action is pressed and one frame is run, so that SetParanormal reads a live action
        // state rather than a context.
        var press = new InputAction("Paranormal");
        press.Press();
        EngineHost.RunFrame();
        fm.SetParanormal(press);
        AssertShows(para, 8);
        // The saved Lens.past is still false here, so SetPast given a context leaves paranormal in
        // place. The Filter setter above, and the plain SetPast() in the collider test, switch to
        // past without it.
        fm.SetPast(Ctx(1f));
        Assert.Equal(Lens.paranormal, fm.Filter);
        // Saving the key that Info used makes past available without touching the FilterInfo.
        GameManager.SetVariable("Lens.past", true);
        fm.SetPast(Ctx(1f));
        AssertShows(past, 9);
        // Twelve frames let the delayed filter mode settle before SetNone; another 12 after it
        // bring the mode back to exploration.
        EngineHost.RunFrames(12);
        fm.SetNone(Ctx(1f));
        Assert.False(LensOn);
        EngineHost.RunFrames(12);
        Assert.Equal(Exploration, game.Mode);
    }

    /// <summary>
    /// Boot's Info values are written to the save at once, so both keys exist from the start. With
    /// past unavailable, the cycle is paranormal and lie only. SwitchFilter steps back for a
    /// negative value and forward for a positive one. A second switch 4 frames after the first is
    /// ignored, while one 12 frames after is taken.
    /// </summary>
    [Fact]
    public void NextPreviousAndSwitchGoRoundSavedAvailableLensesOnly()
    {
        Boot();
        Assert.True(GameManager.HasBool("Lens.lie", out bool lieSaved) && lieSaved);
        Assert.True(GameManager.HasBool("Lens.past", out bool pastSaved) && !pastSaved);
        fm.SetLie();
        fm.NextFilter();
        Assert.Equal(Lens.paranormal, fm.Filter);
        fm.PreviousFilter();
        Assert.Equal(Lens.lie, fm.Filter);

        fm.SwitchFilter(Ctx(-1f));
        Assert.Equal(Lens.paranormal, fm.Filter);
        EngineHost.RunFrames(4);
        // Only 4 frames after the last switch, so the test expects this one to be dropped.
        fm.SwitchFilter(Ctx(-1f));
        Assert.Equal(Lens.paranormal, fm.Filter);
        EngineHost.RunFrames(8);
        // A value of +1 read from a live action moves forward from paranormal, past the
        // unavailable past lens, to lie.
        var wheel = new InputAction("Switch");
        wheel.SetValue(1f);
        EngineHost.RunFrame();
        fm.SwitchFilter(wheel);
        Assert.Equal(Lens.lie, fm.Filter);

        // Only past left: the wrap must go on past the first step.
        GameManager.SetVariable("Lens.paranormal", false);
        GameManager.SetVariable("Lens.lie", false);
        GameManager.SetVariable("Lens.past", true);
        // From lie, Next wraps to paranormal, which is now off, and must go one more step to past.
        // Later, Previous from paranormal goes back to lie, also off, and on round to past.
        fm.NextFilter();
        Assert.Equal(Lens.past, fm.Filter);
        fm.SetParanormal();
        fm.PreviousFilter();
        Assert.Equal(Lens.past, fm.Filter);
    }

    /// <summary>
    /// The collider follows the lens: it is off at boot while no lens is shown, on under past and
    /// off again under lie. The click comes right after SetPast, before any frame lets the mode
    /// become filter, and the test expects it to add no picture.
    /// </summary>
    [Fact]
    public void FilterEventCollidersWorkOnlyUnderItsFilter()
    {
        Boot();
        var collider = ev.GetComponent<BoxCollider2D>();
        Assert.False(collider.enabled);
        fm.SetPast();
        Assert.True(collider.enabled);
        EngineHost.SendMouseUp(ev.gameObject);
        Assert.Empty(pics.availablePictures.Values);
        fm.SetLie();
        Assert.False(collider.enabled);
    }

    /// <summary>
    /// Walks the full click path: wait for filter mode, click, then check that the lens is off, the
    /// picture is saved, the folder is shown and the animation trigger is set. The mode is held at
    /// loading with no dialogue until the animation's done event fires. Only then does the first
    /// dialogue start and save its node visit, and after its half-second wait the mode is
    /// exploration again.
    /// </summary>
    [Fact]
    public void ClickAddsPictureAndStartsDialogueThenLensCastStartsSecondDialogue()
    {
        Boot();
        fm.SetPast();
        Assert.True(EngineHost.RunUntil(() => game.Mode == Filter, 30));
        EngineHost.SendMouseUp(ev.gameObject);
        Assert.False(LensOn);
        Assert.Equal(new[] { "Ghost" }, pics.availablePictures.Values);
        Assert.True(folder.gameObject.activeSelf);
        Assert.True(pics.addPictureAnimator.IsTriggerSet("addPicture"));
        EngineHost.RunFrames(20);
        Assert.Equal(GameManager.GameMode.loading, game.Mode);
        Assert.False(DialogueManager.InDialogue);
        // Fires the picture animation's done event directly, which is what releases the loading
        // mode here.
        pics.addPictureAnimator.gameObject.AddComponent<PictureObtentionAnimationEvent>().OnDoneAddingPicture();
        Assert.True(EngineHost.RunUntil(() => DialogueManager.activeDialogue == game.simpleDialogueManager, 10));
        Assert.True(GameManager.HasVariable("Nodes.First.Start"));
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 60));
        Assert.Equal(Exploration, game.Mode);

        // The player's collider, with no event, lies nearer the lens centre than the ghost.
        game.characterControl.gameObject.AddComponent<BoxCollider2D>();
        // The mouse position below maps to (1428/1920 × 16 − 8, 780/1080 × 9 − 4.5) = (3.9, 2),
        // right on the player and 0.9 units from the ghost. The cast is still expected to reach
        // the ghost and, since its picture is owned, start the second dialogue without adding a
        // second copy.
        game.characterControl.transform.position = new Vector3(3.9f, 2, 0);
        fm.SetPast();
        Input.mousePosition = new Vector3(1428, 780, 0);
        // Fifteen frames cover the delayed filter mode and let the lens move to the mouse before
        // the cast.
        EngineHost.RunFrames(15);
        lens.FilterEventCast(Ctx(1f));
        Assert.False(LensOn);
        Assert.True(EngineHost.RunUntil(() => DialogueManager.InDialogue, 10));
        Assert.True(GameManager.HasVariable("Nodes.Second.Start"));
        Assert.Single(pics.availablePictures.Values);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// With addPicture off, the click runs the click event, turns the lens off and starts the
    /// dialogue at once, with no loading step. The mode is dialogue 20 frames on and returns to
    /// exploration only when that dialogue ends.
    /// </summary>
    [Fact]
    public void ClickEventTurnsLensOffAndItsDialogueKeepsItsModeToItsEnd()
    {
        Boot();
        bool clicked = false;
        ev.clickEvent.AddPersistentListener(() => clicked = true);
        ev.addPicture = false;
        fm.SetPast();
        Assert.True(EngineHost.RunUntil(() => game.Mode == Filter, 30));
        EngineHost.SendMouseUp(ev.gameObject);
        Assert.True(clicked);
        Assert.False(LensOn);
        Assert.Same(game.simpleDialogueManager, DialogueManager.activeDialogue);
        EngineHost.RunFrames(20);
        Assert.Equal(GameManager.GameMode.dialogue, game.Mode);
        Assert.True(EngineHost.RunUntil(() => !DialogueManager.InDialogue, 60));
        Assert.Equal(Exploration, game.Mode);
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>
    /// Mouse (1440, 270) maps to (1440/1920 × 16 − 8, 270/1080 × 9 − 4.5) = (4, −2.25). On a
    /// gamepad, MoveFilter with (3, 0) drives the lens right over several frames: x is between 4.5
    /// and 6.2 after 10 frames. After 100 more it stops at 8 − 5/1920 × 16 ≈ 7.958, five screen
    /// pixels inside the right edge, with y unchanged.
    /// </summary>
    [Fact]
    public void FilterPositionFollowsMouseOrMovesWithStickClampedToCanvas()
    {
        Boot();
        fm.SetPast();
        EngineHost.RunUntil(() => game.Mode == Filter, 30);
        Input.mousePosition = new Vector3(1440, 270, 0);
        EngineHost.RunFrame();
        Assert.Equal(4f, lens.transform.position.x, 3);
        Assert.Equal(-2.25f, lens.transform.position.y, 3);

        game.InputType = GameManager.InputTypeEnum.gamepad;
        lens.MoveFilter(Ctx(new Vector2(3, 0)));
        EngineHost.RunFrames(10);
        Assert.InRange(lens.transform.position.x, 4.5f, 6.2f);
        EngineHost.RunFrames(100);
        Assert.Equal(8f - 5f / 1920 * 16, lens.transform.position.x, 4);
        Assert.Equal(-2.25f, lens.transform.position.y, 3);
    }

    /// <summary>
    /// The ScreenShotManager gets its own layers 20 to 22, so the culling mask shows which manager
    /// last set it. Its setters show the chosen child and mask at once. Thirteen frames later the
    /// mode is expected to be exploration while the lens stays shown, until SetFiltersNone hides
    /// it.
    /// </summary>
    [Fact]
    public void ScreenShotManagerFilterSettersTurnLensOffAndShowTheirOwn()
    {
        Boot();
        var shots = game.gameObject.AddComponent<ScreenShotManager>();
        (shots.filterCamera, shots.filtersContainer) = (fm.filterCamera, lens.gameObject);
        (shots.paranormalFilter, shots.pastFilter, shots.lieFilter) = (para, past, lie);
        (shots.paranormalLayer, shots.pastLayer, shots.lieLayer) = (1 << 20, 1 << 21, 1 << 22);
        fm.SetLie();
        EngineHost.RunUntil(() => game.Mode == Filter, 30);
        shots.SetPast();
        AssertShows(past, 21);
        EngineHost.RunFrames(13);
        Assert.Equal(Exploration, game.Mode);
        Assert.True(LensOn);
        shots.SetParanormal();
        AssertShows(para, 20);
        shots.SetFiltersNone();
        Assert.False(LensOn);
    }

    /// <summary>
    /// Reads a PNG's size. The file must start with the PNG signature (0x89 followed by "PNG"). The
    /// IHDR chunk's big-endian width and height sit at bytes 16 and 20, after the 8-byte signature
    /// and the chunk's 4-byte length and 4-byte type.
    /// </summary>
    static (int, int) PngSize(string path)
    {
        byte[] png = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        int At(int i) => png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
        return (At(16), At(20));
    }

    /// <summary>
    /// The file appears only after a frame has run, and a repeated name gets a " 1" suffix instead
    /// of overwriting. A Rect crops the shot to its size (10 by 5), and a size factor of 2 scales
    /// the 64 by 32 screen to 128 by 64. The data path points at a new temporary folder, which is
    /// deleted at the end.
    /// </summary>
    [Fact]
    public void SaveScreenshotWritesNumberedPngs()
    {
        EngineHost.Reset();
        (Screen.width, Screen.height) = (64, 32);
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        string dir = Application.dataPath + "/Screenshots";
        var shots = new GameObject("Shots").AddComponent<ScreenShotManager>();
        shots.SaveScreenshot("Shot");
        Assert.False(File.Exists(dir + "/Shot.png"));
        EngineHost.RunFrame();
        Assert.Equal((64, 32), PngSize(dir + "/Shot.png"));
        shots.SaveScreenshot("Shot");
        EngineHost.RunFrame();
        Assert.Equal((64, 32), PngSize(dir + "/Shot 1.png"));
        shots.SaveScreenshot(new Rect(0, 0, 10, 5), "Cut");
        shots.SaveScreenshotSize("Big", 2);
        EngineHost.RunFrame();
        Assert.Equal((10, 5), PngSize(dir + "/Cut.png"));
        Assert.Equal((128, 64), PngSize(dir + "/Big.png"));
        Assert.Empty(EngineHost.Errors);
        Directory.Delete(Application.dataPath, true);
    }

    /// <summary>
    /// Builds five clips of 20000 samples at 1000 Hz, 20 seconds each. The assignment inside the
    /// lambda also names the profile, so every clip carries the profile's name.
    /// </summary>
    static MusicProfile Profile(string name)
    {
        MusicProfile profile = ScriptableObject.CreateInstance<MusicProfile>();
        AudioClip[] clips = Enumerable.Range(1, 5).Select(i => AudioClip.Create(profile.name = name, 20000, 1, 1000, false)).ToArray();
        (profile.track01, profile.track02, profile.track03, profile.track04, profile.track05) = (clips[0], clips[1], clips[2], clips[3], clips[4]);
        return profile;
    }

    /// <summary>
    /// Playing the same profile again keeps the on snapshot. A new profile first fades to the off
    /// snapshot with the old clips still playing, then swaps in the new clips and returns to on.
    /// FadeOut(.5f) reaches off while the tracks still play, then stops every track. Play() and
    /// Stop() without a profile resume and stop all five tracks.
    /// </summary>
    [Fact]
    public void MusicManagerFadesToNewProfileIgnoresSameOneAndStops()
    {
        EngineHost.Reset();
        var go = new GameObject("Music");
        var music = go.AddComponent<MusicManager>();
        AudioSource[] tracks = Enumerable.Range(0, 5).Select(_ => go.AddComponent<AudioSource>()).ToArray();
        (music.track01, music.track02, music.track03, music.track04, music.track05) = (tracks[0], tracks[1], tracks[2], tracks[3], tracks[4]);
        var (on, off) = (new AudioMixerSnapshot(), new AudioMixerSnapshot());
        (music.musicOn, music.musicOff) = (on, off);
        MusicProfile calm = Profile("Calm"), spooky = Profile("Spooky");
        AudioClip[] Clips(MusicProfile p) => new[] { p.track01, p.track02, p.track03, p.track04, p.track05 };
        bool All(bool playing) => tracks.All(s => s.isPlaying == playing);

        music.Play(calm);
        EngineHost.RunFrame();
        Assert.Equal(Clips(calm), tracks.Select(s => s.clip));
        Assert.True(All(true));
        Assert.Same(on, AudioMixerSnapshot.Active);
        music.Play(calm);
        EngineHost.RunFrames(3);
        Assert.Same(on, AudioMixerSnapshot.Active);
        music.Play(spooky);
        // Fifty frames in, the fade is expected to be at the off snapshot but the clip swap not
        // yet done; 15 more frames complete it.
        EngineHost.RunFrames(50);
        Assert.Same(off, AudioMixerSnapshot.Active);
        Assert.Equal(Clips(calm), tracks.Select(s => s.clip));
        Assert.True(All(true));
        EngineHost.RunFrames(15);
        Assert.Equal(Clips(spooky), tracks.Select(s => s.clip));
        Assert.True(All(true));
        Assert.Same(on, AudioMixerSnapshot.Active);

        music.FadeOut(.5f);
        EngineHost.RunFrames(20);
        Assert.Same(off, AudioMixerSnapshot.Active);
        Assert.True(tracks[0].isPlaying);
        EngineHost.RunFrames(15);
        Assert.True(All(false));
        Assert.False(music.isPlaying);
        music.Play();
        Assert.True(All(true));
        music.Stop();
        Assert.True(All(false));
    }

    /// <summary>
    /// Each PlaySound takes the group's next sound in turn (c1, then c2, then c1) on a new object
    /// named "One Shot Sound", which is destroyed after its clip ends. Clips of 250 samples at 1000
    /// Hz last 0.25 s, so the returned task is expected to finish with Time.time between 0.25 and
    /// 0.3.
    /// </summary>
    [Fact]
    public void SoundPlayerPlaysGroupInTurnOnOneShotObjects()
    {
        EngineHost.Reset();
        var player = new GameObject("Player").AddComponent<SoundPlayer>();
        AudioClip c1 = AudioClip.Create("Step1", 250, 1, 1000, false), c2 = AudioClip.Create("Step2", 250, 1, 1000, false);
        player.soundList.soundGroups = new[] { new SoundGroup { name = "Steps", sounds = new List<Sound> { new Sound(c1), new Sound(c2, .5f) } } };

        Task first = player.PlaySound("Steps");
        AudioSource[] Sources() => Object.FindObjectsOfType<AudioSource>();
        AudioSource source = Sources()[0];
        Assert.Equal(("One Shot Sound", c1), (source.gameObject.name, source.clip));
        Assert.True(source.isPlaying);
        Assert.True(EngineHost.RunUntil(() => first.IsCompleted, 30));
        Assert.InRange(Time.time, .25f, .3f);
        EngineHost.RunFrame();
        // Compared with == because a destroyed engine object equals null under the engine's
        // overloaded operator.
        Assert.True(source.gameObject == null);

        player.PlaySound("Steps");
        Assert.Equal((c2, .5f), (Sources()[0].clip, Sources()[0].volume));
        player.PlaySound("Steps");
        // The third call plays c1 again, so the two sources still alive hold c2 and c1.
        Assert.Equal(new[] { c2, c1 }, Sources().Select(s => s.clip));
        // An unknown group name returns null and creates no object, so the count stays at two.
        Assert.Null(player.PlaySound("Nope"));
        Assert.Equal(2, Sources().Length);

        var asset = ScriptableObject.CreateInstance<SoundListScriptableObject>();
        asset.soundGroups = new[] { new SoundGroup { name = "Chime", sounds = new List<Sound> { new Sound(c2) } } };
        // Once the list has an asset, the test expects lookups to use the asset's groups: "Steps"
        // is no longer found, while "Chime" is.
        player.soundList.soundListScriptableObject = asset;
        Assert.Null(player.PlaySound("Steps"));
        Assert.NotNull(player.PlaySound("Chime"));
        Assert.Equal(3, Sources().Length);
        // Forty frames are expected to outlast every 0.25-second clip, leaving no one-shot object
        // behind.
        EngineHost.RunFrames(40);
        Assert.Empty(Sources());
    }
}
