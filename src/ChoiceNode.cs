/*
 * Node that offers grouped choice lists (definitive, investigation, pictures, articles), default
 * outputs for pictures and articles, references to other choice nodes, and a quit output alongside
 * a quitType setting. Copy builds a fresh instance from these fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChoiceNode : BaseNode
{
    public List<DialogueChoice> definitive = new List<DialogueChoice>();
    public List<DialogueChoice> investigation = new List<DialogueChoice>();
    public List<DialogueChoice> pictures = new List<DialogueChoice>();
    public bool saveNodeVisit = false;
    
    public Output defaultPicture;

    public List<DialogueChoice> spookypediaArticles = new List<DialogueChoice>();
    public Output defaultSpookypediaArticle;
    
    public List<ChoiceNodeReference> choiceNodeReferences = new List<ChoiceNodeReference>();
    
    public enum QuitType
    {
        Quit,
        Return
    }
    
    public QuitType quitType;
    
    public Output quit;
    
    #region ICopyable

    public override BaseNode Copy
    {
        get
        {
            var copy = CreateInstance<ChoiceNode>();
            
            copy.name = this.name;
            copy.position = this.position;
            // Each Output is rebuilt around the same target node, so the copy owns new Output
            // objects that still point at the original's targets; the lists go through the Copy
            // extension.
            copy.output = new Output(this.output.item);
            copy.definitive = definitive.Copy();
            copy.investigation = investigation.Copy();
            copy.pictures = pictures.Copy();
            copy.defaultPicture = new Output(defaultPicture.item);
            copy.spookypediaArticles = spookypediaArticles.Copy();
            copy.defaultSpookypediaArticle = new Output(defaultSpookypediaArticle.item);
            copy.quit = new Output(this.quit.item);
            copy.choiceNodeReferences = choiceNodeReferences.Copy();

            return copy;
        } 
    }
    
    #endregion
}
