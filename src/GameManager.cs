/*
 * Persistent singleton that owns the current game mode, the input type and the save, and drives
 * scene loading. Subscribers of GameModeChangeEvent hear about a mode change either from the Mode
 * setter or, when the field changed another way, from the per-frame check in Update. Static
 * helpers read and write save variables through Instance, sending names that carry the
 * value-getter keyword prefix to ValueGetterManager. Load closes the transition screen and loads
 * the scene with activation held back until the screen is done and an optional task finishes. It
 * then places the player at the saved gate and starts the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using SaveSystem;
using System.Data.Common;
using System.Threading.Tasks;
using System.Collections.Generic;
using Sirenix.Utilities;
using Cysharp.Threading.Tasks;
using System;
using static ObjectMovement.IMovable;
using Sirenix.OdinInspector;

/// <summary>
/// Order -100 makes these callbacks, Update included, run before scripts with a later order, such
/// as GameModeChangeEvent at 10 and InputManager and EventInvoker at 100.
/// </summary>
[DefaultExecutionOrder(-100)]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to run Awake claims this. Later instances destroy their own GameObject,
    /// so static helpers and other components reach the surviving one.
    /// </summary>
    public static GameManager Instance { get; private set; }
    /// <summary>
    /// False until the first CheckModeForEvent call, which only records a baseline mode.
    /// </summary>
    bool intialized;

    /// <summary>
    /// Each mode is a single bit with the same value as the matching GameModeMask member, so
    /// casting a mode to the mask gives a mask with just that bit set.
    /// </summary>
    public enum GameMode
    {
        exploration = 1,
        dialogue = 1 << 1,
        menu = 1 << 2,
        phoneMenu = 1 << 3,
        filter = 1 << 4,
        loading = 1 << 5,
        tutorial = 1 << 6,
        tutorialDialogue = 1 << 7
    }
    [Flags]
    public enum GameModeMask
    {
        exploration = 1,
        dialogue = 1 << 1,
        menu = 1 << 2,
        phoneMenu = 1 << 3,
        filter = 1 << 4,
        loading = 1 << 5,
        tutorial = 1 << 6,
        tutorialDialogue = 1 << 7,
        /// <summary>
        /// 255 sets all eight mode bits, so HasFlag against it is true for any single mode.
        /// </summary>
        everything = 255
    }
    [SerializeField] GameMode gameMode = GameMode.exploration;
    /// <summary>
    /// The last mode seen by CheckModeForEvent or by the Mode setter. When it differs from
    /// gameMode, a change has happened whose event has not fired yet.
    /// </summary>
    GameMode lastMode;
    /// <summary>
    /// Fired at most once per detected change, either from the Mode setter or from the Update
    /// check.
    /// </summary>
    public System.Action GameModeChangeEvent;

    public enum InputTypeEnum
    {
        mouseKeyboard = 1,
        keyboard = 1 << 1,
        gamepad = 1 << 2
    }
    [Flags]
    public enum InputTypeMaskEnum
    {
        mouseKeyboard = 1,
        keyboard = 1 << 1,
        gamepad = 1 << 2,
        /// <summary>
        /// 7 sets all three input bits.
        /// </summary>
        everything = 7
    }
    [SerializeField] InputTypeEnum inputType = InputTypeEnum.mouseKeyboard;
    public System.Action InputTypeChangeEvent;

    [SerializeField] public SaveManager saveManager;

    /// <summary>
    /// Load(Save) replaces this with a copy, so a reference taken to the old instance does not
    /// follow the current state after a load.
    /// </summary>
    public Save save = new Save();
    /// <summary>
    /// Reads and writes go to the current save's dictionary, so after a load this returns the new
    /// save's variables.
    /// </summary>
    [HideInInspector]
    public SerializedDictionary<string, SaveValue> Variables
    {
        get
        {
            return save.variables;
        }
        set
        {
            save.variables = value;
        }
    }

    public EventSystem eventSystem;
    public EventSystemHelper eventSystemHelper;
    public CharacterControl characterControl;
    public GameObject UIContainer;
    public CameraMovement cameraMovement;
    public InterractionManager interractionManager;
    public ValueGetterManager valueGetterManager;
    public MusicManager musicManager;
    public FilterManager filterManager;
    public CharactersManager charactersManager;
    public PicturesManager picturesManager;
    public CardsAppManager cardsAppManager;
    public PoltrManager poltrManager;
    public CommandManager commandManager;
    public TransitionScreenManager transitionScreenManager;
    public PauseMenu pauseMenu;
    public ValidationBox validationBox;

    public DialogueManager dialogueManager;
    public DialogueManager simpleDialogueManager;
    public DialogueManager centerDialogueBoxManager;

    private void OnEnable()
    {
        // Awake runs before OnEnable on the same object and normally claims Instance already, so
        // this branch is then skipped.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        eventSystem.enabled = true;


    }

    public Animator transitionAnimator;

    /// <summary>
    /// Claims the singleton, or destroys a duplicate and returns before it can reset shared state
    /// or start a load.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // Clears any dialogue reference left from before this manager started.
        DialogueManager.activeDialogue = null;

        DontDestroyOnLoad(gameObject);

        // Written to the field directly, so no change event fires here. The first Update then
        // records loading as the baseline.
        gameMode = GameMode.loading;

        var preloadSaveState = SaveStateReference.PreloadSaveStateReference;

        // A preloaded save state is loaded once and then cleared, so a later Awake will not load
        // it again. Without one, the current scene is started as it is.
        if (preloadSaveState.saveState)
        {
            Load(preloadSaveState.saveState);
            preloadSaveState.saveState = null;
        }
        else
        {
            SceneSetter.SceneStart();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polls every frame so that a mode change made without the setter still raises
        // GameModeChangeEvent.
        CheckModeForEvent();
    }

    public GameMode Mode
    {
        get
        {
            return gameMode;
        }
        set
        {
            // Setting the current mode again is ignored and raises no event.
            if (gameMode != value)
            {
                Debug.Log("Change game mode to " + value);


                if (gameMode != value)
                {
                    gameMode = value;
                    // Recorded so the next Update does not fire the event again for this change.
                    lastMode = value;
                    GameModeChangeEvent?.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// True only for the two tutorial modes.
    /// </summary>
    public bool InTutorial => gameMode == GameMode.tutorial || gameMode == GameMode.tutorialDialogue;

    /// <summary>
    /// To use for scripts.
    /// </summary>
    /// <param name="gameModeIndex"></param>
    public void SetGameMode(int gameModeIndex)
    {
        // Any int is cast without a range check; pass a GameMode value, such as 4 for menu.
        Mode = (GameMode)gameModeIndex;
    }

    public void SetGameMode(string gameModeName)
    {
        // Enum.TryParse matches names case-sensitively and also accepts numeric strings. A string
        // that does not parse leaves the mode unchanged.
        if (Enum.TryParse(gameModeName, out GameMode gameMode))
        {
            Mode = gameMode;
        }
    }

    /// <summary>
    /// This is done because some components can't receive an event when their object is disable
    /// </summary>
    private void CheckModeForEvent()
    {
        // The first call only stores the baseline and returns, so the loading mode set in Awake
        // raises no event.
        if (!intialized)
        {
            intialized = true;
            lastMode = Mode;
            return;
        }
        // A mode written straight to the field, for example from the inspector, is caught here on
        // the next frame and raises the event once.
        if (lastMode != Mode)
        {
            lastMode = Mode;
            GameModeChangeEvent?.Invoke();
        }
    }

    /// <summary>
    /// Single-bit mask of the current mode. For example, dialogue (2) becomes mask 2, which a mask
    /// of dialogue|menu (6) contains because 6 &amp; 2 == 2.
    /// </summary>
    [HideInInspector] public GameModeMask ModeMask => (GameModeMask)Mode;



    public InputTypeEnum InputType
    {
        get
        {
            return inputType;
        }
        set
        {
            // InputTypeChangeEvent fires only on an actual change.
            if (inputType != value)
            {
                inputType = value;
                InputTypeChangeEvent?.Invoke();
            }
        }
    }

    /// <summary>
    /// Same bit-for-bit cast as ModeMask.
    /// </summary>
    public InputTypeMaskEnum InputTypeMask => (InputTypeMaskEnum)inputType;

    /// <summary>
    /// Set a bool variable to true
    /// </summary>
    /// <param name="name"></param>
    public static void SetVariable(string name)
    {
        // Each static setter does nothing when no GameManager exists; otherwise the value goes
        // into the current save.
        if (Instance != null)
        {
            Instance.save.SetVariable(name);
        }
    }

    public static void SetVariable(string name, string type, string value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, type, value);
        }
    }

    public static void SetVariable(string name, float value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }
    public static void SetVariable(string name, int value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }

    public static void SetVariable(string name, string value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }

    public static void SetVariable(string name, bool value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }

    public static void SetVariable(string name, Vector2 value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }

    public static void SetVariable(string name, Vector3 value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }
    public static void SetVariable(string name, Vector4 value)
    {
        if (Instance != null)
        {
            Instance.save.SetVariable(name, value);
        }
    }




    /// <summary>
    /// Check if a variable exists
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool HasVariable(string name)
    {
        SaveValue saveValue;
        return HasVariable(name, out saveValue);
    }
    public static bool HasVariable(string name, out SaveValue saveValue)
    {
        if (Instance)
        {
            // A name that starts with the value getter's keyword and a dot goes to
            // ValueGetterManager with the prefix removed; with keyword val, val.hour becomes hour.
            // Other names, and every name when no ValueGetterManager is set, are looked up in the
            // save. The typed Has methods below route names the same way.
            if (Instance.valueGetterManager && name.StartsWith(Instance.valueGetterManager.keyword + "."))
            {
                name = name.Remove(0, Instance.valueGetterManager.keyword.Length + 1);
                return Instance.valueGetterManager.HasValue(name, out saveValue);
            }
            return Instance.save.HasVariable(name, out saveValue);
        }
        // With no GameManager, the out value is null and the result is false. The typed variants
        // use 0, an empty string, false and Vector4.zero instead.
        saveValue = null;
        return false;
    }

    public static bool HasNumber(string name, out float floatValue)
    {
        if (Instance)
        {
            if (Instance.valueGetterManager && name.StartsWith(Instance.valueGetterManager.keyword + "."))
            {
                name = name.Remove(0, Instance.valueGetterManager.keyword.Length + 1);
                return Instance.valueGetterManager.HasNumber(name, out floatValue);
            }
            return Instance.save.HasNumber(name, out floatValue);
        }
        floatValue = 0;
        return false;
    }
    public static bool HasString(string name, out string stringValue)
    {
        if (Instance)
        {
            if (Instance.valueGetterManager && name.StartsWith(Instance.valueGetterManager.keyword + "."))
            {
                name = name.Remove(0, Instance.valueGetterManager.keyword.Length + 1);
                return Instance.valueGetterManager.HasString(name, out stringValue);
            }
            return Instance.save.HasString(name, out stringValue);
        }
        stringValue = "";
        return false;
    }

    public static bool HasBool(string name, out bool boolValue)
    {
        if (Instance)
        {
            if (Instance.valueGetterManager && name.StartsWith(Instance.valueGetterManager.keyword + "."))
            {
                name = name.Remove(0, Instance.valueGetterManager.keyword.Length + 1);
                return Instance.valueGetterManager.HasBool(name, out boolValue);
            }
            return Instance.save.HasBool(name, out boolValue);
        }
        boolValue = false;
        return false;
    }
    public static bool HasVector(string name, out Vector4 vectorValue)
    {
        if (Instance)
        {
            if (Instance.valueGetterManager && name.StartsWith(Instance.valueGetterManager.keyword + "."))
            {
                name = name.Remove(0, Instance.valueGetterManager.keyword.Length + 1);
                return Instance.valueGetterManager.HasVector(name, out vectorValue);
            }
            return Instance.save.HasVector(name, out vectorValue);
        }
        vectorValue = Vector4.zero;
        return false;
    }


    public SaveValue GetSaveValue(string name)
    {
        // Returns null for a name missing from the current save's variables; otherwise returns the
        // stored value itself.
        if (Instance != null && !Variables.ContainsKey(name))
        {
            return null;
        }
        return Variables[name];
    }

    public static bool HasDomain(string domain)
    {
        // This method and the save-variable helpers below use Instance without a null test, so a
        // GameManager must exist before they are called.
        return Instance.save.HasDomain(domain);
    }
    public static bool HasDomain(string domain, out List<string> valuesName)
    {
        return Instance.save.HasDomain(domain, out valuesName);
    }

    public static void AddSaveVariable(string saveLocation)
    {
        Instance.save.Add(saveLocation);
    }

    public static void AddSaveVariable(string saveLocation, SaveValue saveValue)
    {
        Instance.save.Add(saveLocation, saveValue);
    }
    public static void RemoveSaveVariable(string saveLocation)
    {
        Instance.save.Remove(saveLocation);
    }

    /// <summary>
    /// async void: a caller cannot await this, and exceptions from Load are not handed back. While
    /// a load runs, the save keeps the scene and gate of that load.
    /// </summary>
    public async void MoveToScene(string sceneName, string gateName = "")
    {
        if (!IsLoading)
        {
            save.scene = sceneName;
            save.gate = gateName;
        }
        await Load();
    }

    public Task MoveToScene(string parameters)
    {
        // The parameter holds a scene and an optional gate, separated by a comma. "Town,North"
        // gives scene Town and gate North, while "Town" gives an empty gate. Parts are not
        // trimmed, so a space after the comma stays in the gate name, and text after a second
        // comma is ignored.
        string[] strings = parameters.Split(',');

        if (!IsLoading)
        {
            save.scene = strings[0];
            if (strings.Length > 1)
            {
                save.gate = strings[1];
            }
            else
            {
                save.gate = "";
            }
        }

        return Load();
    }
    public async void Load(SaveState saveState, Task awaitTask = null)
    {
        // async void: the caller cannot await this load or see its exceptions.
        await Load(saveState.save, awaitTask);
    }
    public async Task Load(Save save, Task awaitTask = null)
    {
        // A copy is stored so the loaded state does not share its instance with the caller's save;
        // while a load runs, its save is kept.
        if (!IsLoading)
            this.save = new Save(save);
        await Load(awaitTask);
    }
    /// <summary>
    /// Load the current save, always wait for the transition to be gone to start changing things
    /// </summary>
    public bool IsLoading { get; set; }
    public async Task Load(Task awaitTask = null)
    {
        // A second load while one is running is logged and ignored, and the returned task
        // completes at once.
        if (IsLoading)
        {
            Debug.Log("Loading in process");
            return;
        }

        // An unknown or empty scene name stops here before any state changes, so IsLoading and the
        // mode stay as they were.
        if (!DoesSceneExist(save.scene))
        {
            Debug.LogError("Scene " + save.scene + " doesn't exist");
            return;
        }

        // An open dialogue is ended before the scene is replaced.
        if (DialogueManager.InDialogue)
        {
            DialogueManager.activeDialogue.EndDialogue();
        }


        Debug.Log("Loading scene " + save.scene);
        // IsLoading is set before the first await, so any Load called while this one is suspended
        // returns at the guard above.
        IsLoading = true;
        Mode = GameMode.loading;
        // The first wait loop below lasts until transitionScreenManager.Open is false after this
        // call.
        transitionScreenManager.CloseScreen(TransitionScreenManager.TransitionType.Slide, true);
        // To make the curtains in back play
        transitionAnimator.SetBool("Open", false);

        var asyncLoad = SceneManager.LoadSceneAsync(save.scene);
        // With activation off, Unity keeps isDone false and leaves the old scene in place. The
        // loop below therefore ends only when the transition screen's Open flag clears.
        asyncLoad.allowSceneActivation = false;
        bool completed = false;
        // Set by the operation's completed callback, which runs once activation has finished.
        asyncLoad.completed += a => completed = true;
        // Yields once per frame, at the very end of the player loop.
        while (transitionScreenManager.Open && !asyncLoad.isDone) { await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate); }

        // The optional task is awaited after the screen wait and before activation, so the scene
        // switch waits for it.
        if (awaitTask != null)
            await awaitTask;

        // Unity now activates the new scene and unloads the old one.
        asyncLoad.allowSceneActivation = true;



        //Everything started, set the transform position

        while (!completed) { await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate); };

        // The wait above ends only after activation completes, so placement happens in the new
        // scene.
        MoveToSpawnPoint(save.gate);

        // Snapping runs after the move so the ground test uses the new position.
        characterControl.SnapToGround();

        // Triggers are initialized only once the player is in place.
        PlayerTrigger.InitializeAll();
        PlayerTrigger_3D.InitializeAll();

        // Scene start runs after placement and trigger set-up. It is the same call Awake makes
        // when no save is preloaded.
        SceneSetter.SceneStart();


        // Cleared only here, so the whole sequence counts as loading. The early returns above all
        // happen before it was set.
        IsLoading = false;
    }

    public void MoveToSpawnPoint(string name)
    {
        // A gate name that is not found leaves the player and the camera where they are.
        if (Spawnpoint.activeSpawnPoints.ContainsName(name, out Spawnpoint spawnpoint))
        {
            characterControl.transform.position = spawnpoint.SpawnPosition();
            // Only left and right change the look direction; any other face direction keeps the
            // current one.
            if (spawnpoint.faceDirection == Spawnpoint.FaceDirection.left)
            {
                characterControl.LookDirection = Direction.left;
            }
            else if (spawnpoint.faceDirection == Spawnpoint.FaceDirection.right)
            {
                characterControl.LookDirection = Direction.right;
            }

            // The camera jumps to its target at once and does not travel there from its previous
            // position.
            cameraMovement.InstantToTarget();
        }
    }

    public static bool DoesSceneExist(string name)
    {
        string dummy;
        return DoesSceneExist(name, out dummy);
    }

    public static bool DoesSceneExist(string name, out string path)
    {
        // Null and empty names never match.
        if (string.IsNullOrEmpty(name))
        {
            path = null;
            return false;
        }

        for (var i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string testedScreen = SceneUtility.GetScenePathByBuildIndex(i);

            // The name is taken between the last slash and the last dot of the build path. For
            // Assets/Scenes/Town.unity the slash is at 13 and the dot at 18, so Substring(14, 4)
            // gives Town.
            var slash = testedScreen.LastIndexOf("/");
            string sceneName = testedScreen.Substring(slash + 1, testedScreen.LastIndexOf(".") - slash - 1);

            // Case is ignored, so town finds Town. The first matching build index wins, and its
            // full path is returned.
            if (string.Compare(name, sceneName, true) == 0)
            {
                path = testedScreen;
                return true;
            }
        }
        path = null;
        return false;
    }

    public void DebugLog(string message)
    {
        Debug.Log(message);
    }
}
