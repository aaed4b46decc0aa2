/*
 * Abstract base for dialogue graph nodes stored as ScriptableObject assets, each with an id
 * string, an editor position and one Output link to a next node; every subclass supplies its own
 * Copy.
 */
using System;
using UnityEngine;

public abstract class BaseNode : ScriptableObject, ICopyable<BaseNode>
{
    [HideInInspector] public string guid;
    [HideInInspector] public Vector2 position;
    [HideInInspector] public Output output;
    
    [Serializable]
    public class Output
    {
        public BaseNode item;

        public Output(BaseNode item)
        {
            this.item = item;
        }
    }
    
    /// <summary>
    /// Example: a tree named "Intro" and a node named "Start" give "Nodes.Intro.Start".
    /// </summary>
    public string NodeVisitVariableName(DialogueTree dialogueTree) => "Nodes." + dialogueTree.name + "." + this.name;


    [HideInInspector]
    public int parentGroupIndex = -1;

    #region ICopyable
    
    public abstract BaseNode Copy { get; }

    #endregion
}
