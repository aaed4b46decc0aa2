/*
 * Graph node that holds only free multiline text; Copy carries over the name, position, output
 * target and text.
 */
using UnityEngine;

public class CommentNode : BaseNode
{
    [Multiline] public string comment;
    
    #region ICopyable
    
    public override BaseNode Copy
    {
        get
        {
            var copy = CreateInstance<CommentNode>();
            
            copy.name = this.name;
            copy.position = this.position;
            copy.output = new Output(this.output.item);
            copy.comment = this.comment;

            return copy;
        } 
    }
    
    #endregion
}
