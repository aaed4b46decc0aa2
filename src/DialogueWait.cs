/*
 * Dialogue element for a timed pause of duration seconds, with flags to hide the dialogue box or
 * the text box; its label is a rich-text arrow glyph.
 */
using UnityEngine;

public class DialogueWait : DialogueElement
{
    public float duration;
    public bool hideDialogueBox = false;
    public bool hideTextBox = false;
    public override string Label => "<size=50%>▽\n▲";
    
    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<DialogueWait>();
            copy.name = this.name;
            copy.duration = this.duration;
            copy.hideDialogueBox = this.hideDialogueBox;
            return copy;
        }
    }
}
