/*
 * Dialogue element holding a condition and an Output to a node, labelled "if"; Copy rebuilds both
 * as new objects, with the Output keeping the same target.
 */
using UnityEngine;

public class VariableTest : DialogueElement
{
    public Condition condition = new Condition("");
    
    [HideInInspector]
    public BaseNode.Output output;

    public override string Label => "if";

    public override DialogueElement Copy
    {
        get
        {
            var copy = CreateInstance<VariableTest>();

            copy.name = this.name;
            copy.condition = new Condition(condition);
            copy.output = new BaseNode.Output(output.item);

            return copy;
        }
    }
}
