/*
 * Runs a small card app in four screens: the player picks a character, picks three tastes for
 * them, and on a correct guess sees that character's three tarot cards, with a separate screen for
 * card meanings. Screens change through the Mode property, which shows one panel, hides the other
 * three, fires that screen's UnityEvent and, outside the tutorial, focuses a first button.
 * SelectCharacter and ValidateTastesSelection move forward through the screens and BackButton
 * moves back. The selected character and tastes are shared state that entering a screen resets,
 * and GameManager's tutorial modes limit choices and raise extra events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CardsAppManager : SaveSystem.SavableMonobehaviour
{
    #region _Accessors

    public static CardsAppManager Instance => GameManager.Instance.cardsAppManager;

    /// <summary>
    /// Screens of the app; Mode selects which panel among characterSelection, tasteSelection,
    /// cardsResult and cardsMeaning is active.
    /// </summary>
    public enum ModeEnum
    {
        characterSelection,
        tasteSelection,
        cardResult,
        cardsMeaning
    }
    /// <summary>
    /// Backing field, written only at the end of the Mode setter, so the setter can still read the
    /// screen being left.
    /// </summary>
    [SerializeField][HideInInspector]  private ModeEnum mode;

    public ModeEnum Mode
    {
        get => mode;
        set {

            // Each case turns on its own panel, turns off the other three and invokes its event;
            // an unlisted value changes no panel but is still stored.
            switch (value)
            {
                case ModeEnum.characterSelection:
                    // Entering character selection forgets any earlier pick, so the taste check
                    // cannot reuse a stale character.
                    selectedCharacter = null;
                    characterSelection.SetActive(true);
                    tasteSelection.SetActive(false);
                    cardsResult.SetActive(false);
                    cardsMeaning.SetActive(false);
                    characterSelectionEvent.Invoke();
                    // Focus moves to the first button only when the back or validate button isn't
                    // holding selection and no tutorial is running.
                    if (AllowSetButton && !GameManager.Instance.InTutorial) 
                    {
                        firstCharacterButton.Select();
                    }
                    break;
                case ModeEnum.tasteSelection:
                    // Entering taste selection clears earlier tastes and switches their toggles
                    // off, so each guess starts empty.
                    ClearTasteSelection();
                    characterSelection.SetActive(false); 
                    tasteSelection.SetActive(true);
                    cardsResult.SetActive(false);
                    cardsMeaning.SetActive(false);
                    tasteSelectionSelectionEvent.Invoke();
                    if (AllowSetButton && !GameManager.Instance.InTutorial)
                    {
                        firstTasteButton.Select();
                    }
                    break;
                case ModeEnum.cardResult:
                    characterSelection.SetActive(false);
                    tasteSelection.SetActive(false);
                    cardsResult.SetActive(true);
                    cardsMeaning.SetActive(false);
                    cardResultEvent.Invoke();
                    break;
                case ModeEnum.cardsMeaning:
                    // Remembers the screen being left, because mode still holds the old value
                    // here; BackButton returns to it.
                    beforeCardsMeaning = mode;
                    characterSelection.SetActive(false);
                    tasteSelection.SetActive(false);
                    cardsResult.SetActive(false);
                    cardsMeaning.SetActive(true);
                    cardsMeaningEvent.Invoke();
                    break;
                default: break;
            }
            // Assigned after the switch, so the cases above still see the previous screen in mode.
            mode = value;
        }
    }

    /// <summary>
    /// Screen to return to when leaving the card meaning screen.
    /// </summary>
    private ModeEnum beforeCardsMeaning;

    /// <summary>
    /// The previous navigation was not virtual
    /// </summary>
    public bool AllowSetButton => 
        EventSystem.current
        && EventSystem.current.currentSelectedGameObject != backButton.gameObject
        && EventSystem.current.currentSelectedGameObject != validateButton.gameObject;

    #endregion
    #region _Character selection functions

    /// <summary>
    /// Entry point for a character button; in the tutorial it rejects any name other than
    /// tutorialCharacterName, otherwise it shows the portrait and jumps straight to the cards when
    /// they are already known, or to taste selection when not.
    /// </summary>
    public void SelectCharacter(string name)
    {
        if (GameManager.Instance.Mode == GameManager.GameMode.tutorial
            || GameManager.Instance.Mode == GameManager.GameMode.tutorialDialogue)
        {
            if (name != tutorialCharacterName)
            {
                Debug.Log("WrongCharacter");
                WrongCharacterEvent.Invoke();
                // Stops here so a wrong tutorial pick never changes the selected character or
                // screen.
                return;
            }
            else
            {
                RightCharacterEvent.Invoke();
            }
        }

        // An unknown name does nothing: no portrait, no screen change.
        if (GameManager.Instance.charactersManager.characterList.hasItem(name, out Character character))
        {
            selectedCharacter = character;
            portrait.sprite = selectedCharacter.icon;
            // Characters whose cards are already known skip the taste guess.
            if (GameManager.Instance.charactersManager.CharacterCardsKnown(name))
            {
                DisplayCharacterCards(name);
            }
            else
            {
                Mode = ModeEnum.tasteSelection;
            }
        }
    }

    public void HighlightCharacter(string name)
    {

    }
    /// <summary>
    /// Returns null for an unknown name, which the lists leave out.
    /// </summary>
    public CharacterDisplayInfo CharacterChoice(string name)
    {
        Character character = GameManager.Instance.charactersManager.characterList.GetItem(name);
        if(character == null)
        {
            Debug.LogWarning("No character named <<" + name + ">> in character list");
            return null;
        }
        // Each listener captures its own name, so every generated button calls back with its own
        // character.
        Button.ButtonClickedEvent selectEvent = new Button.ButtonClickedEvent();
        selectEvent.AddListener( delegate { SelectCharacter(name); });
        UnityEvent highlightEvent = new UnityEvent();
        highlightEvent.AddListener( delegate{ HighlightCharacter(name); });
        // The small card icons are shown on the button only when the character's cards are already
        // known.
        bool showPreferences = GameManager.Instance.charactersManager.CharacterCardsKnown(name);
        return new CharacterDisplayInfo(character.name,
            character.picture,
            selectEvent, 
            highlightEvent,
            cards[character.dialoguePrefrenceA.type].icon,
            cards[character.dialoguePrefrenceB.type].icon,
            cards[character.dialoguePrefrenceC.type].icon,
            showPreferences);
    }

    /// <summary>
    /// Builds display entries in the order of names, silently dropping names CharacterChoice cannot
    /// find.
    /// </summary>
    public List<CharacterDisplayInfo> CharacterChoices(List<string> names)
    {
        List<CharacterDisplayInfo> infos = new List<CharacterDisplayInfo>();
        foreach(string name in names)
        {
            CharacterDisplayInfo info = CharacterChoice(name);
            if (info != null) infos.Add(info);
        }
        return infos;
    }

    public CharacterListDisplayer characterListDisplayer;

    /// <summary>
    /// Replaces the whole list, while AddCharacters appends to the existing one.
    /// </summary>
    public void SetCharacterList(List<string> names)
    {
        characterListDisplayer.CreateList(CharacterChoices(names));
    }
    public void AddCharacter(string name)
    {
        AddCharacters(new List<string> { name });
    }

    public void AddCharacters(List<string> names)
    {
        characterListDisplayer.AddPictures(CharacterChoices(names));
    }

    /// <summary>
    /// Rebuilds the list from the characters the characters manager reports as met; also called
    /// after a correct guess so buttons reflect the new state.
    /// </summary>
    public void InitializeCharacterList()
    {
        characterListDisplayer.CreateList(CharacterChoices(GameManager.Instance.charactersManager.CharactersMetWithTastesAndPreferencesNames()));
    }
    #endregion
    #region _Taste selection functions
    /// <summary>
    /// Tastes picked on the taste screen, oldest first; kept at three entries at most.
    /// </summary>
    public List<Character.Taste> selectedTastes = new List<Character.Taste>();

    /// <summary>
    /// Adds or removes one taste from a toggle; a fourth distinct taste evicts the oldest, e.g.
    /// with [A,B,C] selecting D removes A and its toggle, giving [B,C,D]; selecting a taste already
    /// present changes nothing.
    /// </summary>
    public void SelectTaste(Character.Taste taste, bool value)
    {
        TrimSelectedTasteList();
        if (value)
        {
            if (!selectedTastes.Contains(taste))
            {
                if (selectedTastes.Count > 2)
                {
                    RemoveTaste(selectedTastes[0]);
                }
                selectedTastes.Add(taste);
            }
        }
        else
        {
            RemoveTaste(taste);
        }
    }

    public SerializedDictionary<Character.Taste, Toggle> tasteToggles;

    /// <summary>
    /// Also switches the taste's toggle off so the UI matches the list; tasteToggles needs an entry
    /// for every taste used.
    /// </summary>
    public void RemoveTaste(Character.Taste taste)
    {
        selectedTastes.Remove(taste);
        tasteToggles[taste].isOn = false;
    }

    /// <summary>
    /// Cuts the list back to its first three entries, e.g. five entries lose the last two through
    /// RemoveRange(3, 2).
    /// </summary>
    public void TrimSelectedTasteList()
    {
        if(selectedTastes.Count > 3)
        {
            selectedTastes.RemoveRange(3, selectedTastes.Count - 3);
        }
    }

    public void ClearTasteSelection()
    {
        // Iterates a copy because RemoveTaste removes from selectedTastes, and changing a list
        // while enumerating it throws.
        foreach(Character.Taste taste in new List<Character.Taste>(selectedTastes))
        {
            RemoveTaste(taste);
        }
    }

    /// <summary>
    /// Order doesn't matter: true when the selected character's three tastes are all in the list,
    /// which after trimming holds at most three; needs selectedCharacter set.
    /// </summary>
    public bool CheckTastesSelection()
    {
        TrimSelectedTasteList();
        if (selectedTastes.Contains(selectedCharacter.tasteA)
            && selectedTastes.Contains(selectedCharacter.tasteB)
            && selectedTastes.Contains(selectedCharacter.tasteC))
        {
            return true;
        }
        return false;
    }

    public UnityEvent wrongTastesEvent;
    public UnityEvent tutorialWrongTastesEvent;
    public UnityEvent tutorialRightTastesEvent;

    /// <summary>
    /// On a correct guess it may mark the character's cards as drawn, shows the cards, rebuilds the
    /// character list and raises the tutorial success event; on a wrong guess it raises the wrong
    /// event and, in the tutorial, the tutorial wrong event.
    /// </summary>
    public void ValidateTastesSelection()
    {
        if (CheckTastesSelection())
        {
            // The drawn flag is set only when the characters manager reports this character as met
            // with tastes and preferences.
            if (GameManager.Instance.charactersManager.CharacterMetWithTastesAndPreferences(selectedCharacter.name))
            {
                GameManager.Instance.charactersManager.charactersMetAndCardDrawn.SetValue(selectedCharacter.name, true);
            }
            // Switches to the result screen through Mode before the list is rebuilt.
            DisplayCharacterCards(selectedCharacter);
            InitializeCharacterList();

            if(GameManager.Instance.Mode == GameManager.GameMode.tutorial
                || GameManager.Instance.Mode == GameManager.GameMode.tutorialDialogue)
            {
                tutorialRightTastesEvent.Invoke();
            }
        }
        else
        {
            wrongTastesEvent.Invoke();
            if (GameManager.Instance.Mode == GameManager.GameMode.tutorial
                || GameManager.Instance.Mode == GameManager.GameMode.tutorialDialogue)
            {
                tutorialWrongTastesEvent.Invoke();
            }
        }
    }
    #endregion
    #region _Cards result functions

    /// <summary>
    /// Asset mapping each dialogue preference type to its tarot card, read through its type
    /// indexer.
    /// </summary>
    public TarotCardList cards;

    public Image card1;
    public Image card2;
    public Image card3;

    /// <summary>
    /// Shows the card for the preference's type; a positive reaction shows it upright, a negative
    /// one turns it 180 degrees around Z so it appears upside down.
    /// </summary>
    public void DisplayCard(Image card, Character.DialoguePrefrence preference)
    {
        card.sprite = cards[preference.type].visual;
        if (preference.reaction)
        {
            card.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            card.transform.localRotation = Quaternion.Euler(0, 0, 180);
        }
    }

    /// <summary>
    /// Fills the three result images in preference order A, B, C, then switches to the result
    /// screen.
    /// </summary>
    private void DisplayCharacterCards(Character character)
    {
        DisplayCard(card1, character.dialoguePrefrenceA);
        DisplayCard(card2, character.dialoguePrefrenceB);
        DisplayCard(card3, character.dialoguePrefrenceC);

        Mode = ModeEnum.cardResult;
    }

    /// <summary>
    /// Name overload; an unknown name leaves the screen unchanged.
    /// </summary>
    private void DisplayCharacterCards(string name)
    {
        Character character;
        if (GameManager.Instance.charactersManager.characterList.hasItem(name, out character))
        {
            DisplayCharacterCards(character);
        }
    }


    #endregion

    #region _Buttons
    public Button backButton;
    public Button validateButton;
    /// <summary>
    /// Only the taste screen acts on validate; other screens ignore it.
    /// </summary>
    public void ValidateButton()
    {
        switch (mode)
        {
            case ModeEnum.characterSelection:
                break;
            case ModeEnum.tasteSelection:
                ValidateTastesSelection();
                break;
            case ModeEnum.cardResult:
                break;
        }
    }

    public Button firstCharacterButton;
    public Selectable firstTasteButton;
    public UnityEvent TutorialQuitCharacterEvent;
    public UnityEvent TutorialQuitTasteEvent;

    /// <summary>
    /// Steps back one screen: from character selection it leaves the app for the main page, or
    /// raises a tutorial event instead; from tastes it returns to character selection unless in the
    /// tutorial; from the result it returns to character selection; from meanings it restores the
    /// screen saved when they opened.
    /// </summary>
    public void BackButton()
    {
        switch (mode)
        {
            case ModeEnum.characterSelection:
                if(GameManager.Instance.InTutorial)
                {
                    TutorialQuitCharacterEvent.Invoke();
                }
                else
                GameManager.Instance.poltrManager.Mode = PoltrManager.PoltrMode.mainPage;
                break;
            case ModeEnum.tasteSelection:
                if (GameManager.Instance.InTutorial)
                {
                    TutorialQuitTasteEvent.Invoke();
                }
                else
                {
                    Mode = ModeEnum.characterSelection;
                }
                break;
            case ModeEnum.cardResult:
                Mode = ModeEnum.characterSelection;
                break;
            case ModeEnum.cardsMeaning:
                Mode = beforeCardsMeaning;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the picked character on the taste screen; set in SelectCharacter.
    /// </summary>
    public Image portrait;
    #endregion

    #region _display and other

    public GameObject characterSelection;
    public GameObject tasteSelection;
    public GameObject cardsResult;
    public GameObject cardsMeaning;

    public void ShowCardsMeaning()
    {
        Mode = ModeEnum.cardsMeaning;
    }
    #endregion

    #region _Selected Character and special mode
    public Character selectedCharacter;
    /// <summary>
    /// Only character accepted by SelectCharacter during tutorial modes.
    /// </summary>
    public string tutorialCharacterName;
    public UnityEvent WrongCharacterEvent;
    public UnityEvent RightCharacterEvent;
    #endregion

    #region _Events

    public UnityEvent characterSelectionEvent;
    public UnityEvent tasteSelectionSelectionEvent;
    public UnityEvent cardResultEvent;
    public UnityEvent cardsMeaningEvent;
    #endregion

    /// <summary>
    /// Savables are initialized before the list is built and before Mode opens character selection,
    /// which needs every panel and first button assigned.
    /// </summary>
    protected override void Awake()
    {
        InitializeSavables(this);
        InitializeCharacterList();
        Mode = ModeEnum.characterSelection;
    }

}
