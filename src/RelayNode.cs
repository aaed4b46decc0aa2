/*
 * Node pointing at a target node by name, in its own tree or in dialogueTree when differentTree is
 * set; Copy shares the tree reference and rebuilds the output link.
 */
using UnityEngine;

public class RelayNode : BaseNode
{
    public bool differentTree;
    public DialogueTree dialogueTree;
    public string targetNode;
    
    #region ICopyable

    public override BaseNode Copy
    {
        get
        {
            var copy = CreateInstance<RelayNode>();
            
            copy.name = this.name;
            copy.position = this.position;
            copy.output = new Output(this.output.item);
            copy.differentTree = this.differentTree;
            copy.dialogueTree = this.dialogueTree;
            copy.targetNode = this.targetNode;

            return copy;
        } 
    }
    
    #endregion
}
