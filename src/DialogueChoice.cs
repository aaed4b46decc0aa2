/*
 * One selectable choice: its text, an optional condition gate, an active flag and the Output it
 * leads to.
 */
using UnityEngine;

public class DialogueChoice : ScriptableObject, ICopyable<DialogueChoice>
{
    public bool isConditionnal;
    public Condition condition;
    
    [TextArea(1, 2)]
    public string choiceLine;
    
    [HideInInspector]
    public BaseNode.Output output;
    
    public bool ConditionResult
    {
        get
        {
            // An unconditional choice, or one with no Condition set, always passes.
            if (!isConditionnal || condition == null) return true;
            
            return condition.Result;
        }
    }

    public DialogueChoice Copy
    {
        get
        {
            var copy = CreateInstance<DialogueChoice>();
            
            copy.name = this.name;
            copy.isActive = this.isActive;
            copy.isConditionnal = this.isConditionnal;
            // Condition and Output are rebuilt as new objects; the Output still targets the same
            // node.
            copy.condition = new Condition(condition);
            copy.choiceLine = this.choiceLine;
            copy.output = new BaseNode.Output(output.item);

            return copy;
        }
    }
    
    public bool isActive = true;
}
