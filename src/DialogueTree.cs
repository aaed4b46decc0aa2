/*
 * Asset holding one dialogue graph: its nodes, group records and speakers. Lookup by name goes
 * through the ContainsObjectWithName extension, and the second overload discards the found node.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDialogueTree")]
public class DialogueTree : ScriptableObject
{
    public List<BaseNode> nodes = new List<BaseNode>();

    [HideInInspector]
    public List<DialogueGroup> groups = new List<DialogueGroup>();

    [HideInInspector]
    public List<Character> speakers = new List<Character>();

    public bool HasNodeNamed(string nodeName, out BaseNode node)
    {
        return nodes.ContainsObjectWithName(nodeName, out node);
    }

    public bool HasNodeNamed(string nodeName)
    {
        return nodes.ContainsObjectWithName(nodeName, out _);
    }
}
