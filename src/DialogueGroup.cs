/*
 * Serializable group record holding a title and position; missing arguments default to "Dialogue
 * Group" and Vector2.zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct DialogueGroup {
    public string title;
    public Vector2 position;

    public DialogueGroup(string name = null, Vector2? position = null, List<BaseNode> nodes = null) {
        this.title = name ?? "Dialogue Group";
        this.position = position ?? Vector2.zero;
    }
}
