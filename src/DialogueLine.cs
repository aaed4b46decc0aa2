/*
 * Dialogue element carrying one line of text, labelled with a rich-text glyph; Copy makes a new
 * instance with the same name and text.
 */
using UnityEngine;

public class DialogueLine : DialogueElement {
    [TextArea] public string line;

    public DialogueLine(DialogueLine dialogueLine)
    {
        line = dialogueLine.line;
    }


    public override string Label => "<size=75%><(···)</size>";


    #region ICopyable

    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<DialogueLine>();
            copy.name = this.name;
            copy.line = this.line;
            return copy;
        } 
    }

    #endregion
}
