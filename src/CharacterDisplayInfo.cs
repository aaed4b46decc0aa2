/*
 * Display data for one character button: the inherited name, picture and select and highlight
 * events, plus three small preference card icons and whether to show them. Built by the card app
 * with one constructor per entry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class CharacterDisplayInfo : PictureDisplayInfo
{
    public Sprite dialoguePreferenceA;
    public Sprite dialoguePreferenceB;
    public Sprite dialoguePreferenceC;
    public bool showPreferences;

    /// <summary>
    /// Empty entry with no sprites, no events and preferences hidden; name is an empty string
    /// rather than null.
    /// </summary>
    public CharacterDisplayInfo() : base()
    {
        name = string.Empty;
        sprite = null;
        selectEvent = null;
        highlightEvent = null;
        dialoguePreferenceA = null;
        dialoguePreferenceB = null;
        dialoguePreferenceC = null;
        showPreferences = false;
    }

    /// <summary>
    /// Copies each argument into its field; the first four go to fields inherited from the base
    /// display info.
    /// </summary>
    public CharacterDisplayInfo(
        string name, 
        Sprite sprite, 
        Button.ButtonClickedEvent selectEvent, 
        UnityEvent highlightEvent,
        Sprite dialoguePreferenceA,
        Sprite dialoguePreferenceB,
        Sprite dialoguePreferenceC,
        bool showPreferences)
    {
        this.name = name;
        this.sprite = sprite;
        this.selectEvent = selectEvent;
        this.highlightEvent = highlightEvent;
        this.dialoguePreferenceA = dialoguePreferenceA;
        this.dialoguePreferenceB = dialoguePreferenceB;
        this.dialoguePreferenceC = dialoguePreferenceC;
        this.showPreferences = showPreferences;
    }
}
