/*
 * Link from a choice node to another choice node by name, optionally guarded by a condition and
 * optionally in a different DialogueTree.
 */
using UnityEngine;

public class ChoiceNodeReference : ScriptableObject, ICopyable<ChoiceNodeReference>
{
    public bool isConditionnal;
    public Condition condition;

    public bool differentTree;
    public DialogueTree targetTree;
    public string targetChoiceNode;

    public ChoiceNodeReference Copy
    {
        get
        {
            var copy = CreateInstance<ChoiceNodeReference>();
            
            copy.name = this.name;
            copy.isConditionnal = this.isConditionnal;
            // The condition is rebuilt as a new Condition from the source one, while targetTree
            // keeps the same asset reference.
            copy.condition = new Condition(condition);
            copy.differentTree = this.differentTree;
            copy.targetTree = this.targetTree;
            copy.targetChoiceNode = this.targetChoiceNode;

            return copy;
        } 
    }
}
