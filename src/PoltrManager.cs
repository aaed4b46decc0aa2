/*
 * Drives a layered menu whose Mode property maps each PoltrMode to an integer State on the
 * animator. OpenPhoneMenu ties opening and closing to the GameManager game mode. Each menu button
 * keeps a saved interactable flag plus a saved copy of its previous value, so a button that became
 * interactable since the last update plays an enabling animation. While enabled, the component
 * listens for game mode changes: it hides the menu when dialogue starts and updates the animator's
 * prompt parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using SaveSystem;
using UnityEngine.InputSystem;
using System.Collections;

public class PoltrManager : SavableMonobehaviour
{
    public static PoltrManager Instance
    {
        get
        {
            return GameManager.Instance.poltrManager;
        }
    }

    [SerializeField]
    [HideInInspector]
    private PoltrMode mode;
    public PoltrMode Mode
    {
        get
        {
            return mode;
        }
        // State takes the values 0 to 4 in enum order. mainPage refreshes button interactivity
        // before animating. mode is assigned last, so while the switch runs, Mode still reads the
        // old value.
        set
        {
            switch(value)
            {
                case PoltrMode.hidden:
                    animator.SetInteger("State", 0);
                    break;
                case PoltrMode.mainPage:
                    UpdateMenuButtonsInteractable();
                    animator.SetInteger("State", 1);
                    break;
                case PoltrMode.pictures:
                    animator.SetInteger("State", 2);
                    break;
                case PoltrMode.cards:
                    animator.SetInteger("State", 3);
                    break;
                case PoltrMode.spookypedia:
                    animator.SetInteger("State", 4);
                    break;
            }
            mode = value;
        }
    }

    /// <summary>
    /// Enum.TryParse here is case-sensitive, and unknown names are ignored.
    /// </summary>
    public void SetMode(string modeName)
    {
        if(System.Enum.TryParse(modeName, out PoltrMode parsedMode))
        {
            Mode = parsedMode;
        }
    }
    public enum PoltrMode
    {
        hidden,
        mainPage,
        pictures,
        cards,
        spookypedia
    }

    public Animator animator;
    public DialogueTree dialogueTree;
    public string startNode;
    public string enablingParameter = "Enabling";
    public ButtonPlus firstSelectedButton;
    public List<MenuButton> menuButtons;
    public GraphicRaycaster canvasGraphicRaycaster;
    private bool menButtonsInterractable = true;
    [System.Serializable]
    public class MenuButton
    {
        public ButtonPlus button;
        public SavableBool interactable;
        /// <summary>
        /// The previous value is stored under the interactable flag's save location with
        /// ".previous" appended.
        /// </summary>
        public string PreviousInteractableSaveLocation
        {
            get
            {
                return interactable.saveLocation + ".previous";
            }
        }
        /// <summary>
        /// Reads false when nothing has been saved yet. Initialize writes the value before any
        /// update compares against it.
        /// </summary>
        public bool Previousinteractable
        {
            get
            {
                if(GameManager.HasBool(PreviousInteractableSaveLocation, out bool savedValue))
                {
                    return savedValue;
                }
                return false;
            }
            set
            {
                value.SaveAsSaveValue(PreviousInteractableSaveLocation);
            }
        }

        /// <summary>
        /// Copies the current flag into the previous one first, so the update that follows finds no
        /// change, plays no animation and sets the button directly.
        /// </summary>
        public void Initialize()
        {
            Previousinteractable = interactable.Value;
            UpdateInteractable();
        }

        public void UpdateInteractable(MonoBehaviour monoBehaviour = null, string enablingParameter = null)
        {
            // The animation plays only when the flag went from false to true and both a host
            // MonoBehaviour and a parameter name are given. In every other case the button's
            // interactable is set straight from the saved flag.
            if (!string.IsNullOrEmpty(enablingParameter) && monoBehaviour != null && interactable != Previousinteractable && interactable)
            {
                Debug.Log(button.name + " updated");
                monoBehaviour.StartCoroutine(EnablingAnimation(enablingParameter));
            }
            else
            {
                button.interactable = interactable;
            }
            // Storing the new value makes a later update see no change, so the enabling animation
            // runs once per change.
            Previousinteractable = interactable.Value;
        }

        private IEnumerator EnablingAnimation(string enablingParameter)
        {
            // timePassed grows by Time.deltaTime each frame, so this loop waits about three
            // seconds for the button to become active. The while loop below has no time limit.
            for(float targetTime = 3, timePassed = 0; timePassed < targetTime; timePassed += Time.deltaTime)
            {
                if (button.isActiveAndEnabled)
                {
                    button.animator.SetTrigger(enablingParameter);
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            while (!button.isActiveAndEnabled)
            {
                yield return new WaitForEndOfFrame();
            }
            button.animator.SetTrigger(enablingParameter);
        }

        /// <summary>
        /// Lets a MenuButton be used wherever a ButtonPlus is expected, as in Start and in
        /// FirstSelectedButton.
        /// </summary>
        public static implicit operator ButtonPlus(MenuButton menuButton)
        {
            return menuButton.button;
        }
    }

    /// <summary>
    /// Opening works only from hidden and closing only from mainPage. Calls made while a subpage
    /// such as pictures is showing change nothing. The game mode is switched to match.
    /// </summary>
    public void OpenPhoneMenu(bool open)
    {
        if (open && Mode == PoltrMode.hidden)
        {
            Mode = PoltrMode.mainPage;
            GameManager.Instance.Mode = GameManager.GameMode.phoneMenu;
        }

        if (!open && Mode == PoltrMode.mainPage)
        {
            Mode = PoltrMode.hidden;
            GameManager.Instance.Mode = GameManager.GameMode.exploration;
        }
    }

    /// <summary>
    /// Opening still requires hidden, but closing hides the menu from any mode, and the game mode
    /// is left alone.
    /// </summary>
    public void OpenPhoneMenuWithoutChangingGameMode(bool open)
    {
        Debug.Log("--- Open Phone Menu");
        if (open && Mode == PoltrMode.hidden)
        {
            Mode = PoltrMode.mainPage;
        }

        if (!open)
        {
            Mode = PoltrMode.hidden;
            Debug.Log("------------ Close Phone Menu");
        }
    }

    public void OpenClosePhoneMenu(InputAction.CallbackContext context)
    {
        // Acts only on the release of the action, and only in exploration or phoneMenu game mode.
        // Other modes ignore it.
        if (context.action.WasReleasedThisFrame())
        {
            switch(GameManager.Instance.Mode)
            {
                case GameManager.GameMode.exploration:
                    OpenPhoneMenu(true);
                    break;
                case GameManager.GameMode.phoneMenu:
                    OpenPhoneMenu(false);
                    break;
            }
        }
    }

    public void StartPoltrDialogue()
    {
        GameManager.Instance.dialogueManager.StartDialogue(dialogueTree, startNode);
    }


    /// <summary>
    /// The prompt is allowed only in exploration or loading mode. It is also false when there is no
    /// GameManager.
    /// </summary>
    private void SetAnimatorBoolParameterGameModeAllowPrompt()
    {
        if(GameManager.Instance != null)
        {
            if(GameManager.Instance.Mode == GameManager.GameMode.exploration || GameManager.Instance.Mode == GameManager.GameMode.loading)
            {
                animator.SetBool("GameModeAllowPrompt", true);
                return;
            }
        }
        animator.SetBool("GameModeAllowPrompt", false);
    }

    private void OnChangeMode()
    {
        if (GameManager.Instance.Mode == GameManager.GameMode.dialogue)
        {
            Mode = PoltrMode.hidden;
        }
    }

    /// <summary>
    /// The parameter is set at once because the event fires only on later changes. OnDisable
    /// removes the same handlers, so repeated enable and disable cycles do not add duplicate
    /// subscriptions.
    /// </summary>
    private void OnEnable()
    {
        SetAnimatorBoolParameterGameModeAllowPrompt();
        GameManager.Instance.GameModeChangeEvent += SetAnimatorBoolParameterGameModeAllowPrompt;
        GameManager.Instance.GameModeChangeEvent += OnChangeMode;

        InitializeMenuButtons();
    }

    private void OnDisable()
    {
        GameManager.Instance.GameModeChangeEvent -= SetAnimatorBoolParameterGameModeAllowPrompt;
        GameManager.Instance.GameModeChangeEvent -= OnChangeMode;
    }


    private void Start()
    {
        foreach (ButtonPlus button in menuButtons)
        {
            // Each listener captures its own loop button, so highlighting a button makes it the
            // one remembered for FirstSelectedButton.
            button.onHighlight.AddListener(() => FirstSelectedButton = button);
        }
    }

    public void RingPrompt()
    {
        animator.SetTrigger("Ring");
    }
    
    public void RingPrompt(string delayArg)
    {
        if(float.TryParse(delayArg, out float delay))
        {
            StartCoroutine(RingPromptRoutine(delay));
        }
        else
        {
            RingPrompt();
        }
    }

    private IEnumerator RingPromptRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        RingPrompt();
    }

    /// <summary>
    /// Keeps the remembered button if it is active and interactable. Otherwise it caches and
    /// returns the first qualifying menu button in list order, or null if none qualifies.
    /// </summary>
    public ButtonPlus FirstSelectedButton
    {
        get
        {
            if(firstSelectedButton != null && firstSelectedButton.isActiveAndEnabled && firstSelectedButton.interactable)
            {
                return firstSelectedButton;
            }
            else
            {
                foreach(MenuButton button in menuButtons)
                {
                    if(button.button.isActiveAndEnabled && button.button.interactable)
                    {
                        firstSelectedButton = button;
                        return firstSelectedButton;
                    }
                }
                return null;
            }
        }
        set
        {
            firstSelectedButton = value;
        }
    }

    public void InitializeMenuButtons()
    {
        foreach (MenuButton button in menuButtons)
        {
            button.Initialize();
        }
    }

    public void UpdateMenuButtonsInteractable()
    {
        foreach(MenuButton button in menuButtons)
        {
            button.UpdateInteractable(this, enablingParameter);
        }
    }

    /// <summary>
    /// Matches on the button GameObject's name without regard to case, and only the first match is
    /// used. It sets the saved flag to true and updates the button, so the enabling animation can
    /// play.
    /// </summary>
    public void ActivateMenuButton(string buttonName)
    {
        string lowerCaseName = buttonName.ToLower();
        foreach (MenuButton button in menuButtons)
        {
            if (button.button.name.ToLower() == lowerCaseName)
            {
                button.interactable.Value = true;
                button.UpdateInteractable(this, enablingParameter);
                return;
            }
        }
        Debug.Log("No MenuButton matches the name " + buttonName);
    }

    /// <summary>
    /// Selects nothing if no button qualifies, since FirstSelectedButton returns null.
    /// </summary>
    public void SetFirstSelected()
    {
        // Selection happens only while the canvas raycaster is enabled.
        if (canvasGraphicRaycaster.enabled)
        {
            FirstSelectedButton?.Select();
        }
    }

    public bool MenuButtonsInterractable
    {
        get
        {
            return menButtonsInterractable;
        }
        // true restores each button from its saved flag and reselects. false disables every button
        // and clears the selection if it sits on one, leaving the saved flags untouched.
        set
        {
            menButtonsInterractable = value;
            if (value)
            {
                foreach (MenuButton button in menuButtons)
                {
                    button.button.interactable = button.interactable;
                }
                SetFirstSelected();
            }
            else
            {
                foreach (MenuButton button in menuButtons)
                {
                    button.button.interactable = false;
                    if(EventSystem.current.currentSelectedGameObject == button.button.gameObject)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                }
            }
        }
    }
}
