/*
 * Node holding an ordered list of dialogue elements plus a flag for saving its visit; Copy
 * rebuilds the output link and passes the element list through the Copy extension.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueNode : BaseNode
{
    public bool saveNodeVisit = false;
    public List<DialogueElement> elements = new List<DialogueElement>();
    
    #region ICopyable

    public override BaseNode Copy
    {
        get
        {
            var copy = CreateInstance<DialogueNode>();
            
            copy.name = this.name;
            copy.position = this.position;
            copy.output = new Output(this.output.item);
            copy.saveNodeVisit = this.saveNodeVisit;
            copy.elements = this.elements.Copy();

            return copy;
        } 
    }
    
    #endregion
}
