using System;
using UnityEngine;

/// <summary>
/// A named command with a text parameter, run during a dialogue node.
/// </summary>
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

    /// <summary>
    /// type and fadeToBlack are not copied, so a copy takes their default values.
    /// </summary>
    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<DialogueCommand>();

            copy.name = this.name;
            copy.commandeName = this.commandeName;
            copy.parametre = this.parametre;
            copy.waitForActionToEnd = this.waitForActionToEnd;
            copy.hideDialogueBox = this.hideDialogueBox;

            return copy;
        } 
    }

    #endregion
}
