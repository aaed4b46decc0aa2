/*
 * Dialogue element naming a command with a parameter string, a timing type (immediate or at
 * dialogue end) and flags for waiting, hiding the dialogue box and fading to black. Its label is a
 * rich-text glyph, and Copy carries over every field.
 */
using System;
using UnityEngine;

public class DialogueCommand : DialogueElement
{
    public enum Type
    {
        ImmediateAction,
        EndDialogueAction,
    }
    
    public Type type;
    public string commandeName;
    public string parametre;
    public bool waitForActionToEnd = false;
    public bool hideDialogueBox = false;
    public override string Label => "<size=120%>✧";

    public bool fadeToBlack = false;
    
    
    #region ICopyable

    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<DialogueCommand>();

            copy.name = this.name;
            copy.type = this.type;
            copy.commandeName = this.commandeName;
            copy.parametre = this.parametre;
            copy.waitForActionToEnd = this.waitForActionToEnd;
            copy.hideDialogueBox = this.hideDialogueBox;
            copy.fadeToBlack = this.fadeToBlack;

            return copy;
        } 
    }

    #endregion
}
